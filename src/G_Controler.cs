/*
 * Runs the block board held in Variable.Instance.Block_Data, a grid of 7 columns by 8 rows.
 * CheckBlockMatch and boomMatch gather blocks into RemoveBlock and the bomb lists. Block_any_Start
 * then plays removal effects and starts one scaling coroutine per block, and the coroutine for the
 * last queued block calls Block_destroy. Block_destroy scores the cleared blocks, moves each
 * emptied cell to the top of its column past fixed cells, and spawns new blocks above the board
 * before calling formula and G_Main.Block_Gravity. When RemoveBlock is empty, Change_Special_Block
 * starts swap coroutines for special blocks, tracked in special_change_check, and the last one to
 * finish sets Game_State to 7. Block categories are read as the hundreds part of Block_type,
 * (int)(Block_type * 0.01) * 100, so 703 reads as 700.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;

/// <summary>
/// Scene component reached through Instance; its methods share the board state in
/// Variable.Instance.Block_Data, indexed [column 0–6, row 0–7], with row 0 placed highest on screen
/// by the spawn maths in Block_destroy.
/// </summary>
public class G_Controler : MonoBehaviour
{
    /// <summary>
    /// Cached singleton reference, filled lazily by Instance and cleared in OnApplicationQuit.
    /// </summary>
    private static G_Controler _instance;

    /// <summary>
    /// Blocks queued for clearing this step. CheckBlockMatch and Change_Mole add to it,
    /// Block_any_Start reads it, and Block_destroy empties it with RemoveRange after scoring, so
    /// entries must not be held across a Block_destroy call.
    /// </summary>
    [HideInInspector]    public List<Variable.Block> RemoveBlock = new List<Variable.Block>();

    /// <summary>
    /// Type-700 blocks picked up while collecting matches and blasts. Each add is guarded by
    /// Contains checks against RemoveBlock and itself, so one block is queued once.
    /// </summary>
    public List<Variable.Block> BoomBlock = new List<Variable.Block>();
    /// <summary>
    /// Cells caught in a blast area by boomMatch; it is appended to without a Contains check, so
    /// the same cell can appear more than once.
    /// </summary>
    public List<Variable.Block> Boom_Remove_Block = new List<Variable.Block>();
    /// <summary>
    /// Blocks in this list skip the per-cell removal particle in Block_any_Start.
    /// </summary>
    public List<Variable.Block> Boom_Remove_effect_check = new List<Variable.Block>();
    /// <summary>
    /// Blocks in this list get a random bomb_effect sprite in Block_any_Start, but only while
    /// Stage_Info.combo is below 1.
    /// </summary>
    public List<Variable.Block> BoomBlock_effect_check = new List<Variable.Block>();
    /// <summary>
    /// Objects that Bonus_trans tweens onto bonus slots; bonustime_enabled destroys and removes the
    /// last entry once a move finishes.
    /// </summary>
    public List<GameObject> Bonustime = new List<GameObject>();

    /// <summary>
    /// Monster animation objects. Change_Mole inserts new ones at index 0 and mole_ani_end removes
    /// from the end, so the oldest one is destroyed first.
    /// </summary>
    public List<GameObject> mole_ani = new List<GameObject>();
    /// <summary>
    /// Flying copies of target blocks. They are inserted at index 0 by Block_destroy and removed by
    /// block_moveani when they reach their goal.
    /// </summary>
    public List<GameObject> mission_ani_block = new List<GameObject>();
    /// <summary>
    /// Keys of pending special-block swaps. Each key is four one-character coordinates, and the
    /// first two name the cell that will be changed. A swap coroutine removes its own key, and the
    /// last removal ends the move phase.
    /// </summary>
    public List<string> special_change_check;

    /// <summary>
    /// Board coordinates of the last RemoveBlock entry, set in Block_any_Start. Block_any compares
    /// against them to decide which coroutine triggers Block_destroy. CheckBlockMatch resets them
    /// to -1.
    /// </summary>
    int _arrx, _arry;
    /// <summary>
    /// Set when a type-300 block takes a hit in CheckBlock_JustONE; Update keeps scheduling
    /// hit_Mole_Reset while it is true, and that method clears it.
    /// </summary>
    bool mole_hit;
    /// <summary>
    /// Set by Change_Special_Block when any type-300 block finds a candidate; the next
    /// Block_destroy skips its combo increment and clears the flag.
    /// </summary>
    public bool mole_ani_ing;

    

    /// <summary>
    /// Lazy singleton: it uses the cached instance, else the first G_Controler found in the scene,
    /// else a new GameObject carrying a fresh component.
    /// </summary>
    public static G_Controler Instance
    {        
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(G_Controler)) as G_Controler;

                if (_instance == null)
                {
                    _instance = new GameObject("G_Controler").AddComponent<G_Controler>();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Clears the cached reference so Instance does not return a component from a closed session.
    /// </summary>
    public virtual void OnApplicationQuit()
    {
        _instance = null;
    }


    // Use this for initialization
    void Awake()
    {
    }


    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Each frame while mole_hit is true schedules another delayed hit_Mole_Reset, so several
        // calls can queue up before the first one runs and clears the flag; CancelInvoke in the
        // completion paths drops any still pending.
        if (mole_hit)
        {
            Invoke("hit_Mole_Reset",0.2f);
        }
    }

    /// <summary>
    /// Runs the special-block phase after a move with nothing left to clear. Type 300 and 500
    /// blocks each claim at most one target cell and start a coroutine; type 800 blocks are
    /// replaced at once. If no coroutine was started, the phase ends immediately at the bottom of
    /// the method.
    /// </summary>
    public void Change_Special_Block()
    {
        // Rebuilt on each call, so claims from an earlier phase never block this one.
        special_change_check = new List<string>();
        // With User_Move false the scan is skipped entirely, the list stays empty, and the method
        // falls straight through to ending the phase.
        if (G_Main.Instance.User_Move)
        {
            G_Main.Instance.Change_Block_size();

            for (int x = 0; x < 7; x++)
            {
                for (int y = 0; y < 8; y++)
                {
                    // Type-300 block: gather every plain block (hundreds part 0) sharing its tag
                    // elsewhere on the board as candidates for Change_Mole.
                    if ((int)((Variable.Instance.Block_Data[x, y].Block_type * 0.01)) * 100 == 300)
                    {
                        List<Variable.Block> Change_check_ = new List<Variable.Block>();
                        for (int i = 0; i < 7; i++)
                        {
                            for (int j = 0; j < 8; j++)
                            {
                                // The name test excludes the type-300 block's own object. Block
                                // objects are named "x_y" by this class, so the name identifies
                                // the cell.
                                if (Variable.Instance.Block_Data[i, j].Block_object.tag == Variable.Instance.Block_Data[x, y].Block_object.tag &&
                                    (int)((Variable.Instance.Block_Data[i, j].Block_type * 0.01)) * 100 == 0 && 
                                    Variable.Instance.Block_Data[i, j].Block_object.name != Variable.Instance.Block_Data[x, y].Block_object.name)
                                {
                                    Change_check_.Add(Variable.Instance.Block_Data[i, j]);
                                    // Set as soon as any candidate exists, even if every candidate
                                    // later turns out to be claimed already.
                                    mole_ani_ing = true;
                                }
                            }
                        }

                        if (Change_check_.Count != 0)
                        {
                            string _change_scri_;
                            bool _change_bool;
                            // Shuffles the candidates with Count*3 random pair swaps. For example,
                            // 4 candidates get 12 swaps. Swapping an entry with itself is allowed.
                            for (int a = 0; a < Change_check_.Count * 3; a++)
                            {
                                int rand1 = UnityEngine.Random.Range(0, Change_check_.Count);
                                int rand2 = UnityEngine.Random.Range(0, Change_check_.Count);
                                Variable.Block _swap_ = Change_check_[rand1];
                                Change_check_[rand1] = Change_check_[rand2];
                                Change_check_[rand2] = _swap_;
                            }

                            for (int j = 0; j < Change_check_.Count; j++)
                            {
                                int _change_x = Change_check_[j].Block_arr_x;
                                int _change_y = Change_check_[j].Block_arr_y;

                                _change_bool = false;

                                // Key order is (candidate x, candidate y, 300 x, 300 y).
                                // Change_Mole reads the first pair as the block to absorb and the
                                // second pair as the type-300 cell.
                                Util.inttostring[0] = _change_x;
                                Util.inttostring[1] = _change_y;
                                Util.inttostring[2] = x;
                                Util.inttostring[3] = y;
                                _change_scri_ = Util.string_connect(4);

                                // The two-value key is rebuilt from the candidate's coordinates to
                                // compare against the prefixes of existing claims.
                                Util.inttostring[0] = _change_x;
                                Util.inttostring[1] = _change_y;

                                // A candidate whose cell already heads a claim, from a 300 or a
                                // 500 block, is passed over for the next shuffled candidate.
                                for (int _k = 0; _k < special_change_check.Count; _k++)
                                {
                                    if (special_change_check[_k].Substring(0, 2) == Util.string_connect(2))
                                    {
                                        _change_bool = true;
                                    }
                                }

                                if (!_change_bool)
                                {
                                    special_change_check.Add(_change_scri_);
                                    // The first unclaimed candidate wins and the break stops the
                                    // search, so each type-300 block starts at most one
                                    // Change_Mole per call.
                                    StartCoroutine("Change_Mole", _change_scri_);
                                    break;
                                }
                                
                            }
                        }
                    }
                    else if ((int)((Variable.Instance.Block_Data[x, y].Block_type * 0.01)) * 100 == 800)
                    {
                        // Type-800 block: its object is destroyed and replaced at once with a
                        // random base block, from block_1 to block_6, at the same cell and
                        // position. No key is added, so this branch alone never delays the end of
                        // the phase.
                        float _changeblock_x, _changeblock_y = 0.0f;

                        _changeblock_x = Variable.Instance.Block_Data[x, y].x;
                        _changeblock_y = Variable.Instance.Block_Data[x, y].y;

                        // The parent is read before the Destroy call so the replacement goes under
                        // the same board container.
                        GameObject _gotrans = Variable.Instance.Block_Data[x, y].Block_object.transform.parent.gameObject;
                        GameObject.Destroy(Variable.Instance.Block_Data[x, y].Block_object);

                        // Random.Range with int bounds excludes the upper bound, so this picks 1
                        // to 6. The same number selects the prefab and builds the special index
                        // passed to Special_Block_setting.
                        int _ranblock = UnityEngine.Random.Range(1, 7);
                        int _index = int.Parse(Util.string_converting("80", _ranblock, string.Empty));
                        Variable.Block _block;
                        _block = new Variable.Block();

                        GameObject _obj;

                        _obj = Instantiate(SetBlock.Instance.Get(Util.string_converting("block_", _ranblock, string.Empty))
                            , Vector3.zero, Quaternion.identity) as GameObject;

                        _obj.transform.parent = _gotrans.transform;
                        _obj.transform.localScale = new Vector3(1f, 1f, 1f);
                        _obj.transform.name = "" + x + "_" + y;
                        _obj.transform.localPosition = new Vector3(_changeblock_x, _changeblock_y, 0);

                        // The new block keeps the old cell's stored x and y, so it needs no
                        // movement to reach its resting place.
                        _block.SetBlock((int)_index, x, y, _obj, _changeblock_x, _changeblock_y, _ranblock);
                        Variable.Instance.Block_Data[x, y] = _block.getBlock();
                        Variable.Instance.Block_Data[x, y].Special_object = null;

                        Variable.Instance.Block_Data[x, y].Block_Move = true;
                        Variable.Instance.Block_Data[x, y].Block_Destroy_time = 0;
                        Variable.Instance.Block_Data[x, y].Block_Destroy_turn = 0;
                        // The same reset of movement, destroy counters and Change_block_turn = 3
                        // is applied wherever this class puts a fresh block into a cell.
                        Variable.Instance.Block_Data[x, y].Change_block_turn = 3;
                        SetBlock.Instance.Special_Block_setting(_index, ref Variable.Instance.Block_Data[x, y]);
                    }
                    else if ((int)((Variable.Instance.Block_Data[x, y].Block_type * 0.01)) * 100 == 500)
                    {
                        // Type-500 block: collect each orthogonal neighbour that is a plain block
                        // (Block_type_check mode 0) and not already claimed, then pick one at
                        // random for Choco_Monster.
                        List<string> _change_check = new List<string>();
                        string _str = string.Empty;
                        bool _check;

                        // Bounds guards keep the index inside the 7×8 grid. x > 0 is needed before
                        // reading column x-1, and x < 6 before reading column x+1.
                        if (x > 0 && Block_type_check(Variable.Instance.Block_Data[x - 1, y], 0))
                        {
                            _check = false;

                            // Key order is (neighbour x, neighbour y, 500 x, 500 y); Choco_Monster
                            // parses the second pair as the type-500 cell.
                            Util.inttostring[2] = x;
                            Util.inttostring[3] = y;

                            Util.inttostring[0] = x - 1;
                            Util.inttostring[1] = y;
                            _str = Util.string_connect(4);

                            Util.inttostring[0] = x - 1;
                            Util.inttostring[1] = y;

                            for (int _k = 0; _k < special_change_check.Count; _k++)
                            {
                                if (special_change_check[_k].Substring(0, 2) == Util.string_connect(2))
                                {
                                    _check = true;
                                    break;
                                }
                            }

                            if (!_check)
                            {
                                _change_check.Add(_str);
                            }
                        }
                        // Right neighbour; same claim test as the left one.
                        if (x < 6 && Block_type_check(Variable.Instance.Block_Data[x + 1, y], 0))
                        {
                            _check = false;

                            Util.inttostring[2] = x;
                            Util.inttostring[3] = y;

                            Util.inttostring[0] = x + 1;
                            Util.inttostring[1] = y;
                            _str = Util.string_connect(4);

                            Util.inttostring[0] = x + 1;
                            Util.inttostring[1] = y;

                            for (int _k = 0; _k < special_change_check.Count; _k++)
                            {
                                if (special_change_check[_k].Substring(0, 2) == Util.string_connect(2))
                                {
                                    _check = true;
                                    break;
                                }
                            }

                            if (!_check)
                            {
                                _change_check.Add(_str);
                            }
                        }
                        // Upper neighbour (row y-1); y > 0 keeps row -1 out of range.
                        if (y > 0 && Block_type_check(Variable.Instance.Block_Data[x, y - 1], 0))
                        {
                            _check = false;

                            Util.inttostring[2] = x;
                            Util.inttostring[3] = y;

                            Util.inttostring[0] = x;
                            Util.inttostring[1] = y - 1;
                            _str = Util.string_connect(4);

                            Util.inttostring[0] = x;
                            Util.inttostring[1] = y -1 ;

                            for (int _k = 0; _k < special_change_check.Count; _k++)
                            {
                                if (special_change_check[_k].Substring(0, 2) == Util.string_connect(2))
                                {
                                    _check = true;
                                    break;
                                }
                            }

                            if (!_check)
                            {
                                _change_check.Add(_str);
                            }
                        }
                        // Lower neighbour (row y+1); y < 7 keeps the index inside the 8 rows.
                        if (y < 7 && Block_type_check(Variable.Instance.Block_Data[x, y + 1], 0))
                        {
                            _check = false;

                            Util.inttostring[2] = x;
                            Util.inttostring[3] = y;

                            Util.inttostring[0] = x;
                            Util.inttostring[1] = y + 1;
                            _str = Util.string_connect(4);

                            Util.inttostring[0] = x;
                            Util.inttostring[1] = y + 1;

                            for (int _k = 0; _k < special_change_check.Count; _k++)
                            {
                                if (special_change_check[_k].Substring(0, 2) == Util.string_connect(2))
                                {
                                    _check = true;
                                    break;
                                }
                            }

                            if (!_check)
                            {
                                _change_check.Add(_str);
                            }
                        }

                        // With two free neighbours, Random.Range(0, 2) chooses either key with
                        // equal odds. Only the chosen key is claimed, so the other neighbour stays
                        // free for later blocks in this scan.
                        if (_change_check.Count > 0)
                        {
                            int _ranblock = UnityEngine.Random.Range(0, _change_check.Count);
                            special_change_check.Add(_change_check[_ranblock]);
                            StartCoroutine("Choco_Monster", _change_check[_ranblock]);
                        }


                    }
                }
            }
        }
        // No swap was started, whether because User_Move was false or because nothing qualified,
        // so the phase ends here the same way the coroutines end it.
        if (special_change_check.Count == 0)
        {
            G_Main.Instance.User_Move = false;
            CancelInvoke();
            Variable.Instance.Game_State = 7;            
        }
    }

    /// <summary>
    /// Animates a type-500 block trading places with its chosen neighbour, then turns the
    /// neighbour, now in the 500 block's old cell, into a special block with
    /// Special_Block_setting(101).
    /// </summary>
    IEnumerator Choco_Monster(string _str)
    {
        // Each coordinate is one character of the key, which works because the board's indices are
        // all single digits (0–6, 0–7).
        int _x2 = int.Parse( _str.Substring(0,1));
        int _y2 = int.Parse(_str.Substring(1, 1));
        int _x = int.Parse(_str.Substring(2, 1));
        int _y = int.Parse(_str.Substring(3, 1));
        float speed = 0.0f;
        Vector3 _position = new Vector3(Variable.Instance.Block_Data[_x, _y].x, Variable.Instance.Block_Data[_x, _y].y, 0);
        Vector3 _position2 = new Vector3(Variable.Instance.Block_Data[_x2, _y2].x, Variable.Instance.Block_Data[_x2, _y2].y, 0);

        // Twenty steps about 0.015 s apart. Both objects lerp between the two cells' stored
        // positions by the accumulated speed, and Vector3.Lerp clamps speed values above 1 to the
        // far end.
        for (int i = 0; i < 20; i++)
        {
            speed += Time.deltaTime * 3f;
            yield return new WaitForSeconds(0.015f);

            Variable.Instance.Block_Data[_x2, _y2].Block_object.transform.localPosition = Vector3.Lerp(_position2, _position, speed);
            Variable.Instance.Block_Data[_x, _y].Block_object.transform.localPosition = Vector3.Lerp(_position, _position2, speed);

            // On the last step a chocoBall_monster effect is shown at the type-500 cell for 0.25 s
            // before the data swap.
            if (i == 19)
            {
                GameObject obj = Instantiate(G_Main.Instance.chocoBall_monster, Vector3.zero, Quaternion.identity) as GameObject;

                obj.transform.parent = G_Main.Instance.block_main.transform;
                obj.transform.localPosition = _position;
                obj.transform.localScale = new Vector3(1f, 1f, 1f);

                yield return new WaitForSeconds(0.25f);
                obj.SetActive(false);
                Destroy(obj);

                // After this swap, cell (_x, _y) holds the neighbour block and (_x2, _y2) holds
                // the type-500 block. Each block also takes on the stored coordinates of its new
                // cell.
                Change_Block_Arr(_x, _y, _x2, _y2);

                Variable.Instance.Block_Data[_x, _y].Special_object = null;

                Variable.Instance.Block_Data[_x, _y].Block_Move = true;
                Variable.Instance.Block_Data[_x, _y].Block_Destroy_time = 0;
                Variable.Instance.Block_Data[_x, _y].Block_Destroy_turn = 0;
                Variable.Instance.Block_Data[_x, _y].Change_block_turn = 3;
                
                // The block that moved into the type-500 cell is reset and turned into the special
                // with index 101.
                SetBlock.Instance.Special_Block_setting(101, ref Variable.Instance.Block_Data[_x, _y]);
            }


        }
 

        // Releases this swap's claim. Whichever swap coroutine removes the last key ends the
        // phase, so the order in which they finish does not matter.
        special_change_check.Remove(_str);
        if (special_change_check.Count == 0)
        {
            G_Main.Instance.User_Move = false;
            CancelInvoke();
            Variable.Instance.Game_State = 7;
       
            yield return null;
        }
    }

    /// <summary>
    /// Animates a type-300 block at (_x2, _y2) absorbing a same-tag plain block at (_x, _y). The
    /// two blocks trade cells, and the absorbed block is hidden and queued in RemoveBlock with
    /// change_monster_Block set.
    /// </summary>
    IEnumerator Change_Mole(string _str)
    {
        int _x = int.Parse(_str.Substring(0, 1));
        int _y = int.Parse(_str.Substring(1, 1));
        int _x2 = int.Parse(_str.Substring(2, 1));
        int _y2 = int.Parse(_str.Substring(3, 1));
        float speed = 0f;

        Animator ani = null;


        // Without a Special_object no animation runs and the coroutine only releases its claim.
        if (Variable.Instance.Block_Data[_x2, _y2].Special_object != null)
        {
            // The object tag is parsed as a number and lowered by one to pick the tag-specific
            // "3sb_" and "monster0" prefabs.
            int _tag = int.Parse(Variable.Instance.Block_Data[_x2, _y2].Block_object.tag) - 1;
            string obj_name = Util.string_converting("3sb_",_tag,string.Empty);
            GameObject aniobj = Instantiate(SetBlock.Instance.Get(obj_name)
                , Vector3.zero, Quaternion.identity) as GameObject;

            aniobj.transform.parent = Variable.Instance.Block_Data[_x2, _y2].Block_object.transform;
            aniobj.transform.localPosition = Variable.Instance.Block_Data[_x2, _y2].Special_object.transform.localPosition;
            aniobj.transform.localScale = new Vector3(2, 2, 2);
            ani = aniobj.GetComponent<Animator>();
            ani.StopRecording();
            // Twenty steps 0.03 s apart. Each step lerps the type-300 object from its current
            // world position toward the target block, so it closes a growing share of the
            // remaining distance.
            for (int i = 0; i < 20; i++)
            {
                speed += Time.deltaTime * 1.5f;
                yield return new WaitForSeconds(0.03f);

                // World positions are used here, while the final snap below uses local positions
                // taken from the stored cell coordinates.
                Variable.Instance.Block_Data[_x2, _y2].Block_object.transform.position = Vector3.Lerp(Variable.Instance.Block_Data[_x2, _y2].Block_object.transform.position
                    , Variable.Instance.Block_Data[_x, _y].Block_object.transform.position, speed);

                if (i== 19)
                {
                    string monster_ani = Util.string_converting("monster0",_tag,string.Empty);

                    // The monster animation goes under the type-300 object at its Special_object
                    // offset, inserted at the front of mole_ani.
                    mole_ani.Insert(0, Instantiate(SetBlock.Instance.Get(monster_ani)
                                , Vector3.zero, Quaternion.identity) as GameObject);

                    mole_ani[0].transform.parent = Variable.Instance.Block_Data[_x2, _y2].Block_object.transform;
                    mole_ani[0].transform.localPosition = Variable.Instance.Block_Data[_x2, _y2].Special_object.transform.localPosition;
                    mole_ani[0].transform.localScale = new Vector3(1, 1, 1);

                    // mole_ani_end destroys the list's last entry after 0.4 s rather than its
                    // argument, so animations are retired oldest first.
                    StartCoroutine("mole_ani_end", mole_ani[mole_ani.Count - 1]);
                    
                    Destroy(aniobj);
                    Destroy(ani);


                    // Snaps both objects onto each other's stored cell coordinates at z = 1, so
                    // that after Change_Block_Arr each object sits on the coordinates of the cell
                    // it now occupies.
                    Vector3 _target1 = new Vector3(Variable.Instance.Block_Data[_x, _y].x, Variable.Instance.Block_Data[_x, _y].y, 1);
                    Variable.Instance.Block_Data[_x, _y].Block_object.transform.localPosition = new Vector3(Variable.Instance.Block_Data[_x2, _y2].x, Variable.Instance.Block_Data[_x2, _y2].y, 1);
                    Variable.Instance.Block_Data[_x2, _y2].Block_object.transform.localPosition = _target1;

                    // After the swap, (_x, _y) holds the type-300 block and (_x2, _y2) holds the
                    // absorbed plain block.
                    Change_Block_Arr(_x, _y, _x2, _y2);
                    Variable.Instance.Block_Data[_x2, _y2].Block_object.SetActive(false);

                    // The absorbed block is queued once; change_monster_Block makes
                    // CheckBlockMatch, CheckBlock_JustONE and Block_destroy's scoring skip it.
                    if (!RemoveBlock.Contains(Variable.Instance.Block_Data[_x2, _y2]))
                    {
                        RemoveBlock.Add(Variable.Instance.Block_Data[_x2, _y2]);
                        Variable.Instance.Block_Data[_x2, _y2].change_monster_Block = true;
                    }

                }
            }
        }


        // Releases this swap's claim; the phase ends when the list empties, as in Choco_Monster.
        special_change_check.Remove(_str);
        if (special_change_check.Count == 0)
        {
            G_Main.Instance.User_Move = false;
            CancelInvoke();
            Variable.Instance.Game_State = 7;
            yield return null;
        }
    }

    /// <summary>
    /// Waits 0.4 s, then destroys and removes the oldest entry in mole_ani.
    /// </summary>
    IEnumerator mole_ani_end(GameObject obj)
    {
        yield return new WaitForSeconds(0.4f);        
        DestroyObject(mole_ani[mole_ani.Count - 1]);
        mole_ani.RemoveAt(mole_ani.Count - 1);
    }

    /// <summary>
    /// Moves each not-yet-moving Bonustime object onto the bonus slot child with the same tag, then
    /// enables that slot after the move.
    /// </summary>
    public void Bonus_trans()
    {
        
        // The slot objects are the children of "bonus_trans" under "bonus_area", as returned by
        // Util.FindChild and Util.Select_FindChild_List.
        List<GameObject> _findbonustime = Util.Select_FindChild_List((Util.FindChild("bonus_area", "bonus_trans")), true);



        for (int i = 0; i < Bonustime.Count ; i++)
        {
            for (int j = 0; j < _findbonustime.Count; j++)
            {
                // Objects already tagged "bonus_ing" are skipped, so repeated calls do not restart
                // a move in progress.
                if (Bonustime[i].tag == _findbonustime[j].tag && Bonustime[i].tag != "bonus_ing")
                {

                    if (i == 0)
                    {
                        // The sound plays only when the first Bonustime object is the one matched.
                        Util.PlaySound(User_Info.Sound.sound[6]);
                    }
                    iTween.MoveTo(Bonustime[i], iTween.Hash("position", _findbonustime[j].transform.localPosition
                          , "easeType", iTween.EaseType.linear
                          , "time", 0.5f
                          , "islocal", true));

                    // Retagging marks the object as in flight; the slot's original numeric tag is
                    // parsed just below as a 1-based index.
                    Bonustime[i].tag = "bonus_ing";
                    // The coroutine waits 0.5 s, the same time as the tween, before enabling the
                    // slot.
                    StartCoroutine("bonustime_enabled", int.Parse(_findbonustime[j].tag));

                    break;
                }
            }
        }
    }



    /// <summary>
    /// Turns on bonus slot _index (1-based) in Variable.bonustime and G_Main.BonusItem, then shows
    /// a short particle on it. For example, a slot tag of "2" sets element 1.
    /// </summary>
    IEnumerator bonustime_enabled(int _index )
    {
        yield return new WaitForSeconds(0.5f);

        // The index is 1-based, so a slot tag of "0" would reach element -1.
        Variable.Instance.bonustime[_index - 1] = true;
        G_Main.Instance.BonusItem[_index - 1].enabled = Variable.Instance.bonustime[_index - 1];
        GameObject obj = GameObject.Instantiate(G_Main.Instance.chocotime_particle[0], Vector3.zero, Quaternion.identity) as GameObject;

        obj.transform.parent = G_Main.Instance.BonusItem[_index - 1].transform;
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        obj.transform.localPosition = G_Main.Instance.BonusItem[_index - 1].transform.localPosition;
        StartCoroutine("chocotime_particle_ani", obj);


        // Removes the last Bonustime entry, which is not necessarily the object that was moved.
        DestroyObject(Bonustime[Bonustime.Count - 1]);
        Bonustime.RemoveAt(Bonustime.Count - 1);
    }


    /// <summary>
    /// Destroys a given particle after 0.5 s; a null argument ends without waiting.
    /// </summary>
    IEnumerator chocotime_particle_ani(GameObject _obj)
    {
        if (_obj != null)
        {
            yield return new WaitForSeconds(0.5f);
            DestroyObject(_obj);
        }
        else
        {
            yield return null;
        }

    }

    /// <summary>
    /// Grows one queued block's scale and marks it Block_combine. When the block is the last
    /// RemoveBlock entry recorded in _arrx/_arry, it then triggers Block_destroy for the whole
    /// batch.
    /// </summary>
    IEnumerator Block_any(string _str)
    {

        // The key holds x as its first character and y as the rest.
        int _x = int.Parse(_str.Substring(0, 1));
        int _y = int.Parse(_str.Substring(1));

        // The scale rises by 0.05 every 0.01 s from 1.0. Once it reaches 1.2, about four steps in,
        // the block is marked combined and the loop breaks, so the 1.5 bound is never reached.
        for (float i = 1.0f; i < 1.5f; i += 0.05f)
        {
            yield return new WaitForSeconds(0.01f);
            Variable.Instance.Block_Data[_x, _y].Block_object.transform.localScale
                = new Vector3(i, i, 1);
            if (i >= 1.2f)
            {
                Variable.Instance.Block_Data[_x, _y].Block_combine = true;
                yield return null;
                break;
            }
        }

        // Only the coroutine for the recorded last block calls Block_destroy; all other blocks
        // only get marked combined.
        if (_arrx == _x && _arry == _y)
        {
            Block_destroy();
        }

        yield return null;
    }

    /// <summary>
    /// Clears every block marked Block_combine. It scores them, moves each emptied cell to the top
    /// of its column, refills those cells with new blocks placed above the board, and then calls
    /// formula and G_Main.Block_Gravity. Cell [0,0] must still have a Block_object when this is
    /// called.
    /// </summary>
    public void Block_destroy()
    {
        // Stops any scaling coroutines still running, because the batch is processed right now
        // whether or not they finished.
        StopCoroutine("Block_any");
        // A pass that follows a type-300 swap does not add to the combo; the flag is consumed in
        // the else branch below.
        if (!mole_ani_ing)
        {
            Variable.Instance.Stage_Info.combo++;

        }
        // The combo display only starts from combo 2. A restart cuts off any running display so
        // that it shows the new count.
        if (Variable.Instance.Stage_Info.combo > 1 && !mole_ani_ing)
        {
            StopCoroutine("combo_ani");
            StartCoroutine("combo_ani");
        }
        else if (mole_ani_ing)
        {
            mole_ani_ing = false;
        }



        float _pos_x = 0.0f, _pos_y = 0.0f;

        // Per-pass counters. Index tag-1 counts cleared blocks per tag, index 10 counts blocks
        // that hit a stage target and index 11 those that did not; formula consumes all of them.
        int[] _local_jumsu = new int[12];

        // Layout constants for spawned blocks; see the position maths further down.
        int start_x = 48;
        int start_y = 3;
        int start_z = 4;


        Variable.Block _block;

        // New blocks are parented under the same container as cell [0,0]'s object, which is why
        // that object must exist.
        GameObject _gotrans = Variable.Instance.Block_Data[0, 0].Block_object.transform.parent.gameObject;

        // Works column by column. Each column is cleared and compacted first, then refilled,
        // before the next column is handled.
        for (int x = 0; x < 7; x++)
        {
            for (int y = 0; y < 8; y++)
            {
                if (Variable.Instance.Block_Data[x, y].Block_combine)
                {
                    // Absorbed blocks from Change_Mole give no score or target progress; their
                    // objects are still destroyed below.
                    if (!Variable.Instance.Block_Data[x, y].change_monster_Block)
                    {
                        bool _hit_target = false;

                        // Target counting runs only for game_type 0, and is skipped when the first
                        // target id is 100. Target is an [n,2] array of (id, remaining count), so
                        // Length / 2 is the number of rows.
                        if (Variable.Instance.Stage_Info.Target[0, 0] != 100 && Variable.Instance.Stage_Info.game_type == 0)
                        {
                            for (int i = 0; i < Variable.Instance.Stage_Info.Target.Length / 2; i++)
                            {
                                // Precedence groups this as (tag matches and the block is plain,
                                // 400 or 700) OR (the target id is 500 and the block is type 500).
                                // Only the first matching row is charged, because of the break.
                                if (Variable.Instance.Stage_Info.Target[i, 0] == int.Parse(Variable.Instance.Block_Data[x, y].Block_object.tag)
                                    && Block_type_check(Variable.Instance.Block_Data[x, y], 2) ||
                                    Variable.Instance.Stage_Info.Target[i, 0] == 500 &&
                                    (int)((Variable.Instance.Block_Data[x, y].Block_type * 0.01)) * 100 == 500)
                                {
                                    _hit_target = true;

                                    _local_jumsu[10]++;

                                    // The remaining count is clamped at 0, so extra hits past the
                                    // goal do not go negative.
                                    Variable.Instance.Stage_Info.Target[i, 1]--;
                                    if (Variable.Instance.Stage_Info.Target[i, 1] < 0)
                                    {
                                        Variable.Instance.Stage_Info.Target[i, 1] = 0;
                                    }
                                    Util.Debug_PJO(" Block_destroy    ");
                                    // Plain blocks send a copy of the block's own marker object
                                    // toward the target panel, and special blocks send a copy of
                                    // their Special_object; block_moveani animates either copy.
                                    if (Variable.Instance.Block_Data[x, y].Block_type < 100)
                                    {
                                        GameObject _obj = Instantiate(Variable.Instance.Block_Data[x, y].Block_object.GetComponent<G_Block>().secondOBJ_List[2],
                                            Vector3.zero, Quaternion.identity) as GameObject;
                                        _obj.transform.parent = G_Main.Instance.target_trans[4].transform;
                                        _obj.transform.localPosition = Variable.Instance.Block_Data[x, y].Block_object.transform.localPosition;
                                        _obj.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
                                        _obj.transform.name = "move" + mission_ani_block.Count.ToString();
                                        Util.Debug_PJO(" Block_destroy    _object");
                                        mission_ani_block.Insert(0, _obj);
                                        _obj.SetActive(true);

                                        StartCoroutine("block_moveani", _obj);

                                    }
                                    else
                                    {
                                        GameObject _obj = Instantiate(Variable.Instance.Block_Data[x, y].Special_object,
                                            Vector3.zero, Quaternion.identity) as GameObject;
                                        _obj.transform.parent = G_Main.Instance.target_trans[4].transform;
                                        _obj.transform.localPosition = Variable.Instance.Block_Data[x, y].Block_object.transform.localPosition;
                                        _obj.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
                                        _obj.transform.name = "move_monster" + mission_ani_block.Count.ToString();
                                        Util.Debug_PJO(" Block_destroy    _obj");
                                        mission_ani_block.Insert(0, _obj);
                                        _obj.SetActive(true);
                                        StartCoroutine("block_moveani", _obj);
                                    }

                                    break;
                                }

                            }
                        }
                        // Blocks that hit no target are scored at the full rate in formula, and
                        // target hits at half.
                        if (!_hit_target)
                        {
                            _local_jumsu[11]++;
                        }

                        // The tag is used as a 1-based index. For example, tag "3" counts into
                        // element 2.
                        _local_jumsu[int.Parse(Variable.Instance.Block_Data[x, y].Block_object.tag) - 1]++;



                        // Clearing a tag "7" block raises move_or_time_max by one, refreshes its
                        // label and plays the bomb particle on it.
                        if (Variable.Instance.Block_Data[x, y].Block_object.tag == "7")
                        {
                            Variable.Instance.Stage_Info.move_or_time_max++;
                            Util.inttostring[0] = Variable.Instance.Stage_Info.move_or_time_max;
                            G_Main.Instance.Now_Max.text = Util.string_connect(1);

                            GameObject bombs_sprite = Instantiate(G_Main.Instance.bomb_particle, Vector3.zero, Quaternion.identity) as GameObject;
                            StartCoroutine(particle_destroy(bombs_sprite));

                            bombs_sprite.transform.parent = G_Main.Instance.Now_Max.gameObject.transform;
                            bombs_sprite.transform.localScale = Vector3.one;
                            bombs_sprite.transform.localPosition = new Vector3(1, -49, 1);
                            bombs_sprite.SetActive(true);
                        }
                    }
                    // Destroys the object, but the data entry stays with Block_combine set, so it
                    // can be moved up and refilled below.
                    UnityEngine.Object.Destroy(Variable.Instance.Block_Data[x, y].Block_object);


                    // Bubbles the emptied entry toward row 0, skipping fixed 600/900 cells, which
                    // never move. For example, with a combined cell at row 5 and a type-600 cell
                    // at row 3, the swaps are 5↔4, 4↔2, 2↔1 and 1↔0, and the type-600 cell keeps
                    // row 3.
                    for (int j = y; j > 0 ; j--)
                    {
                        if ((int)(Variable.Instance.Block_Data[x, j].Block_type * 0.01) * 100 == 600 ||
                        (int)(Variable.Instance.Block_Data[x, j].Block_type * 0.01) * 100 == 900)
                        {
                            continue;
                        }


                            for (int i = j - 1; i >= 0 ; i--)
                            {
                                if ((int)(Variable.Instance.Block_Data[x, i].Block_type * 0.01) * 100 == 600 ||
                                    (int)(Variable.Instance.Block_Data[x, i].Block_type * 0.01) * 100 == 900)
                                {
                                    continue;
                                }
                                else
                                {
                                    Change_Block_Arr(x,j,x,i);
                                    break;

                                }
                            }
                    }


                }
            }


            // Spawn offset counter. It starts at -1 and drops for each refilled cell, so each new
            // block starts 106 units higher than the one before.
            int _regen_total_percent = -1;
            int _temp_y = 0;


            Util.Debug_PJO("regen_type");

            // Scans the column bottom-up. After bubbling, the combined entries sit at the top, so
            // the lowest empty slot gets the nearest spawn point.
            for (int j = 7; j >= 0; j--)
            {
                if (Variable.Instance.Block_Data[x, j].Block_combine)
                {
                    _block = new Variable.Block();

                    // Column x is centred on the board: x = 0 gives -288 and x = 6 gives 288.
                    _pos_x = x * 96 + (-96 * start_y);
                    _pos_x = x * 96 + (-96 * start_y);
                    // The start height is 48 + 384 - offset*106. The first refill spawns at 538,
                    // the second at 644, and so on.
                    _pos_y = (start_x) + (96 * start_z) - (_regen_total_percent * 106);

                    // Resting height of row j: 336 - 96*j. Row 0 rests at 336 and row 7 at -336.
                    // It is stored as the block's y while the object starts higher.
                    _temp_y = 96 * start_z - (j * 96) - start_x;

                    UnityEngine.Object.Destroy(Variable.Instance.Block_Data[x, j].Block_object);



                    // Rolls 0 to 99 against regen_type, whose entries are (block type, threshold)
                    // pairs. The first entry whose threshold exceeds the roll is taken. For
                    // example, with entries (1, 30), (2, 60) and (701, 100), a roll of 45 yields
                    // 2. If no entry matches, the type stays 0.
                    int _ranblock = UnityEngine.Random.Range(0, 100);
                    int _randap = 0;
                    int _icon_index = 0;

                    Util.Debug_PJO(" regen_random   " + _ranblock);

                    for (int i = 0; i < Variable.Instance.regen_type.Count; i++)
                    {
                        if (_ranblock < Variable.Instance.regen_type[i][1])
                        {
                            _randap = Variable.Instance.regen_type[i][0];
                            break;
                        }
                    }

                    // During choco_time a special result is swapped for the first plain type in
                    // regen_type. If there is none, the special stays.
                    if (_randap > 100)
                    {
                        if (User_Info.choco_time)
                        {
                            for (int i = 0; i < Variable.Instance.regen_type.Count; i++)
                            {
                                if (Variable.Instance.regen_type[i][0] < 100)
                                {
                                    _randap = Variable.Instance.regen_type[i][0];
                                    break;
                                }
                            }
                        }

                    }

                    // Picks the base icon. Hundreds 700 and 400 get a random icon from 1 to 6,
                    // other specials use the last two digits (for example 203 gives 3), and plain
                    // types use their own value.
                    if (_randap > 100)
                    {
                        if ((int)(_randap * 0.01) * 100 == 700 || (int)(_randap * 0.01) * 100 == 400)
                        {
                            _icon_index = UnityEngine.Random.Range(1, 7);
                        }
                        else
                        {
                            _icon_index = _randap % 100;
                        }
                    }
                    else
                    {
                        _icon_index = _randap;
                    }
                    Util.Debug_PJO(" _icon_index   " + _icon_index);
                    GameObject _obj = Instantiate(SetBlock.Instance.Block_one_Set(Util.string_converting("block_", _icon_index, string.Empty))
                        , Vector3.zero, Quaternion.identity) as GameObject;

                    _obj.transform.parent = _gotrans.transform;
                    _obj.transform.localPosition = new Vector3(_pos_x, _pos_y, 0);
                    _obj.transform.localScale = new Vector3(1, 1, 1);
                    _obj.transform.name = "" + x + "_" + j;

                    // The block is created at its final cell indices with the resting y, while its
                    // object starts above the board.
                    _block.SetBlock(_icon_index, x, j, _obj, _pos_x, _temp_y, _icon_index);
                    Variable.Instance.Block_Data[x, j] = _block.getBlock();
                    Variable.Instance.Block_Data[x, j].Special_object = null;

                    Variable.Instance.Block_Data[x, j].Block_Move = true;
                    Variable.Instance.Block_Data[x, j].Block_Destroy_time = 0;
                    Variable.Instance.Block_Data[x, j].Block_Destroy_turn = 0;
                    Variable.Instance.Block_Data[x, j].Change_block_turn = 3;


                    // Specials are decorated after the base block is in place, using the full
                    // rolled type.
                    if (_randap > 100)
                    {
                        SetBlock.Instance.Special_Block_setting(_randap, ref Variable.Instance.Block_Data[x, j]);
                    }
                    _regen_total_percent--;

                }

            }
        }


        // Scoring runs after every column is rebuilt, so formula's Target_Setting refresh sees the
        // updated target counts.
        formula(_local_jumsu);

        // RemoveBlock is emptied before gravity runs, so the next match pass starts from an empty
        // queue.
        RemoveBlock.RemoveRange(0, RemoveBlock.Count);
        G_Main.Instance.Block_Gravity();



    }
    /// <summary>
    /// Flies a target copy to its panel slot while shrinking it. Near the end of the flight it
    /// spawns a pickup effect, destroys the copy, and refreshes the target display.
    /// </summary>
    IEnumerator block_moveani( GameObject obj)
    {
        int _index = 0;
        // Finds the target row whose id, as text, equals the copy's tag. If no row matches, row
        // 0's slot is used.
        for (int i = 0; i < Variable.Instance.Stage_Info.Target.Length / 2; i++)
        {
            if (Variable.Instance.Stage_Info.Target[i,0].ToString() == obj.transform.tag)
            {
                _index = i;
                break;
            }
        }
        iTween.MoveTo(obj, iTween.Hash("position", G_Main.Instance.target_trans[_index].transform.localPosition
           , "time", 0.7f
           , "easeType", iTween.EaseType.easeInOutQuart
           , "islocal", true));
        Util.Debug_PJO(" Variable.Instance.Stage_Info.Target[_index,1]  " + Variable.Instance.Stage_Info.Target[_index, 1]);



        // The scale drops by 0.1 every 0.05 s, and z is set to 0. Once it is about 0.4 or less,
        // the pickup effect appears and the loop ends, well before the 0.7 s tween completes.
        for (float z = 1f; z > 0.2f; z -= 0.1f)
        {
            obj.transform.localScale = new Vector3(z, z, 0);
            yield return new WaitForSeconds(0.05f);

            // The Contains check stops a copy that something else already removed from being
            // destroyed twice.
            if (z <= 0.4f)
            {
                GameObject _object = Instantiate(G_Main.Instance.new_get_Target, Vector3.zero, Quaternion.identity) as GameObject;
                _object.transform.parent = G_Main.Instance.target_trans[_index].transform;
                _object.transform.localPosition = Vector3.zero;
                _object.transform.localScale = new Vector3(1f, 1f, 1f);
                _object.transform.name = "new_get_Target";
                StartCoroutine(particle_destroy(_object));
                if(Instance.mission_ani_block.Contains(obj))
                {
                    Instance.mission_ani_block.Remove(obj);
                    DestroyObject(obj);
                }
                break;

            }

        }
    
        // Refreshes the target display after each copy lands.
        G_Main.Instance.Target_Setting(false);
        yield return null;
    }

    /// <summary>
    /// Turns one Block_destroy pass's counters into score, star progress, the score label and
    /// achievement counts. _jumsu must have at least 12 elements.
    /// </summary>
    public void formula(int[] _jumsu)
    {
        int _local_score = 0;
        int _Bonus_block = 100;
        int _Bonus_score_point = 20;

        bool[] _arr_level = new bool[3];

        // Stages whose result is "move" score 200 per block instead of 20.
        if (Variable.Instance.Stage_Info.result == "move")
        {
            _Bonus_score_point = 200;
        }
        Util.Debug_PJO("   count  :" + (_jumsu[11] + _jumsu[10]).ToString());
        G_Main.Instance.Block_Destroy_count = (_jumsu[11] + _jumsu[10]);

        // Target hits score half the rate. For example, 3 non-target blocks and 2 target blocks at
        // 20 points give 3*20 + 2*20/2 = 80. The multiplication happens before the integer
        // division.
        _local_score = (_jumsu[11] * _Bonus_score_point) + (_jumsu[10] * _Bonus_score_point / 2);

        // From combo 2 on, the pass earns combo × 100 extra. Continuing the example, combo 3 adds
        // 300 for a total of 380.
        if (Variable.Instance.Stage_Info.combo > 1)
        {
            _local_score += Variable.Instance.Stage_Info.combo * _Bonus_block;
        }
        // 레벨 처리
        for (int l = 0; l < 3; l++)
        {
            // A star's burst animation is flagged only if this clear takes the score from below
            // that star's threshold to it or above.
            if (Variable.Instance.Stage_Info.score < Variable.Instance.Stage_Info.mission_score[l])
            {
                // A star threshold is crossed only when the old score is below it and the new
                // score reaches it.
                if (Variable.Instance.Stage_Info.score + _local_score >= Variable.Instance.Stage_Info.mission_score[l])
                {
                    _arr_level[l] = true;
                }
            }
        }

        Variable.Instance.Stage_Info.score += _local_score;

        // The progress bar is the score as a fraction of the third star's threshold, with float
        // division. For example, 1500 / 3000 gives 0.5, and scores past that threshold give values
        // above 1.
        int _scoreindex = Variable.Instance.Stage_Info.mission_score[2];
        G_Main.Instance.Level_Obj[3].GetComponent<UISlider>().value = (float)Variable.Instance.Stage_Info.score / (float)_scoreindex;


        // The stars are checked in rising order, so getStar ends at the highest threshold reached.
        // The sprites are re-enabled on every pass, while the burst effect appears only on the
        // pass that crossed the threshold.
        if (Variable.Instance.Stage_Info.score >= Variable.Instance.Stage_Info.mission_score[0])
        {
            G_Main.Instance.Level_sprite[0].enabled = true;
            G_Main.Instance.getStar = 1;

            if (_arr_level[0])
            {
                GameObject _obj = Instantiate(G_Main.Instance.level_ani, Vector3.zero, Quaternion.identity) as GameObject;

                _obj.transform.parent = G_Main.Instance.Level_sprite[0].transform;
                _obj.transform.localPosition = G_Main.Instance.Level_sprite[0].transform.localPosition;
                _obj.transform.localScale = new Vector3(1f, 1f, 1f);

                StartCoroutine(level_ani_destory(_obj));

            }
        }
        if (Variable.Instance.Stage_Info.score >= Variable.Instance.Stage_Info.mission_score[1])
        {
            G_Main.Instance.Level_sprite[1].enabled = true;
            G_Main.Instance.getStar = 2;

            if (_arr_level[1])
            {
                GameObject _obj = Instantiate(G_Main.Instance.level_ani, Vector3.zero, Quaternion.identity) as GameObject;

                _obj.transform.parent = G_Main.Instance.Level_sprite[1].transform;
                _obj.transform.localPosition = G_Main.Instance.Level_sprite[1].transform.localPosition;
                _obj.transform.localScale = new Vector3(1f, 1f, 1f);

                StartCoroutine(level_ani_destory(_obj));

            }

        }
        if (Variable.Instance.Stage_Info.score >= Variable.Instance.Stage_Info.mission_score[2])
        {
            G_Main.Instance.Level_sprite[2].enabled = true;
            G_Main.Instance.getStar = 3;

            if (_arr_level[2])
            {
                GameObject _obj = Instantiate(G_Main.Instance.level_ani, Vector3.zero, Quaternion.identity) as GameObject;

                _obj.transform.parent = G_Main.Instance.Level_sprite[2].transform;
                _obj.transform.localPosition = G_Main.Instance.Level_sprite[2].transform.localPosition;
                _obj.transform.localScale = new Vector3(1f, 1f, 1f);

                StartCoroutine(level_ani_destory(_obj));
            }
        }
        Util.inttostring[0] = Variable.Instance.Stage_Info.score;
        G_Main.Instance.Now_Score.text = Util.string_connect(1);

        G_Main.Instance.Target_Setting(false);

        // i runs 0, 2, …, 10 while tmpi runs 0 to 5. The tag counts for tags 1 to 6 are added to
        // achievement slot pairs 10/11 through 20/21, and they overwrite slots 30 to 35. A slot
        // holding -1 is left alone.
        int tmpi = 0;
        for(int i = 0; i < 12; i+=2)
        {

            if (User_Info.achieve_val[10 + i] > -1) {
                User_Info.achieve_val[10 + i] += _jumsu[tmpi];
            }

            if (User_Info.achieve_val[11 + i] > -1)
            {
                User_Info.achieve_val[11 + i] += _jumsu[tmpi];
            }

            // Slots 30 onward are assigned rather than added, so they hold only this pass's count.
            if (User_Info.achieve_val[30 + tmpi] > -1)
            {
                User_Info.achieve_val[30 + tmpi] = _jumsu[tmpi];
            }

            tmpi++;
        }

    }



	/// <summary>
	/// Shows the combo counter for 0.5 s. The sound depends on the combo: 3, 5, 7 and 9 each have
	/// their own, 11 and above share one, and every other count uses a default.
	/// </summary>
	IEnumerator combo_ani()
	{
        G_Main.Instance.Combo_obj.SetActive(true);
        

        // Exact matches only, so combos 4, 6, 8 and 10 fall through to the default sound.
        if (Variable.Instance.Stage_Info.combo == 3)
        {
            Util.PlaySound(User_Info.Sound.sound[25]);
        }
        else if (Variable.Instance.Stage_Info.combo == 5)
        {
            Util.PlaySound(User_Info.Sound.sound[26]);
        }
        else if (Variable.Instance.Stage_Info.combo == 7)
        {
            Util.PlaySound(User_Info.Sound.sound[27]);
        }
        else if (Variable.Instance.Stage_Info.combo == 9)
        {
            Util.PlaySound(User_Info.Sound.sound[28]);
        }
        else if (Variable.Instance.Stage_Info.combo >= 11)
		{
            Util.PlaySound(User_Info.Sound.sound[29]);
		}
		else
		{
			Util.PlaySound(User_Info.Sound.sound[4]);
		}


		// The children named "2" to "11" must all exist, because FindChild is dereferenced without
		// a null check.
		for (int i = 2; i < 12; i++)
		{
			(G_Main.Instance.Combo_obj.transform.FindChild(i.ToString())).gameObject.SetActive(false);
		}
        (G_Main.Instance.Combo_obj.transform.FindChild("Label")).GetComponent<UILabel>().text = Variable.Instance.Stage_Info.combo.ToString();

        // Combos above 11 reuse the "11" child, and combos 2 to 10 show the child named after the
        // count. Combo 1 shows only the label.
        if (Variable.Instance.Stage_Info.combo >= 11)
		{
            (G_Main.Instance.Combo_obj.transform.FindChild("11")).gameObject.SetActive(true);
		}
		else if (Variable.Instance.Stage_Info.combo > 1)
		{
            (G_Main.Instance.Combo_obj.transform.FindChild(Variable.Instance.Stage_Info.combo.ToString())).gameObject.SetActive(true);
		}
        // After the display time every numbered child and the container are hidden again.
        yield return new WaitForSeconds(0.5f);

        for (int i = 2; i < 12; i++)
        {
            (G_Main.Instance.Combo_obj.transform.FindChild(i.ToString())).gameObject.SetActive(false);
        }

        G_Main.Instance.Combo_obj.SetActive(false);

    }

    /// <summary>
    /// Swaps two cells. The data entries trade places, but the cell indices, object names and
    /// stored x/y are swapped first, so they stay tied to the cell while the blocks and objects
    /// move. For example, after swapping [1,2] and [3,4], the entry now at [1,2] still reports
    /// Block_arr 1,2, name "1_2" and cell [1,2]'s coordinates.
    /// </summary>
    public void Change_Block_Arr(int target1_x, int target1_y, int target2_x, int target2_y)
    {
        Variable.Block _block;
        int _swap_arr_x;
        int _swap_arr_y;
        _swap_arr_x = Variable.Instance.Block_Data[target1_x, target1_y].Block_arr_x;
        Variable.Instance.Block_Data[target1_x, target1_y].Block_arr_x = Variable.Instance.Block_Data[target2_x, target2_y].Block_arr_x;
        Variable.Instance.Block_Data[target2_x, target2_y].Block_arr_x = _swap_arr_x;

        _swap_arr_y = Variable.Instance.Block_Data[target1_x, target1_y].Block_arr_y;
        Variable.Instance.Block_Data[target1_x, target1_y].Block_arr_y = Variable.Instance.Block_Data[target2_x, target2_y].Block_arr_y;
        Variable.Instance.Block_Data[target2_x, target2_y].Block_arr_y = _swap_arr_y;

        string _swap_name;
        _swap_name = Variable.Instance.Block_Data[target1_x, target1_y].Block_object.transform.name;
        Variable.Instance.Block_Data[target1_x, target1_y].Block_object.transform.name = Variable.Instance.Block_Data[target2_x, target2_y].Block_object.transform.name;
        Variable.Instance.Block_Data[target2_x, target2_y].Block_object.transform.name = _swap_name;

        float _swap_local_y;
        _swap_local_y = Variable.Instance.Block_Data[target1_x, target1_y].y;
        Variable.Instance.Block_Data[target1_x, target1_y].y = Variable.Instance.Block_Data[target2_x, target2_y].y;
        Variable.Instance.Block_Data[target2_x, target2_y].y = _swap_local_y;

        float _swap_local_x;
        _swap_local_x = Variable.Instance.Block_Data[target1_x, target1_y].x;
        Variable.Instance.Block_Data[target1_x, target1_y].x = Variable.Instance.Block_Data[target2_x, target2_y].x;
        Variable.Instance.Block_Data[target2_x, target2_y].x = _swap_local_x;

        // The entries are exchanged last; doing this before the field swaps would send the
        // cell-bound fields along with the blocks.
        _block = Variable.Instance.Block_Data[target1_x, target1_y];
        Variable.Instance.Block_Data[target1_x, target1_y] = Variable.Instance.Block_Data[target2_x, target2_y];
        Variable.Instance.Block_Data[target2_x, target2_y] = _block;

    }
    /// <summary>
    /// Destroys a particle object once its ParticleSystem duration has passed. The object must have
    /// a particleSystem component, or reading duration fails.
    /// </summary>
    IEnumerator particle_destroy(GameObject obj)
    {
        if (obj != null)
        {
            Util.Debug_PJO("obj.name   : " +  obj.name);
            yield return new WaitForSeconds(obj.particleSystem.duration);
            DestroyObject(obj);
        }
        else
        {
            yield return null;
        }
    }
    /// <summary>
    /// Shows a pooled per-cell particle for its duration and then deactivates it. Because it is
    /// reused, it is never destroyed.
    /// </summary>
    IEnumerator block_particle_destroy(GameObject obj)
    {
        if (obj != null)
        {
            obj.SetActive(true);
            yield return new WaitForSeconds(obj.particleSystem.duration);
            obj.SetActive(false);
        }
        else
        {
            yield return null;
        }
    }

    /// <summary>
    /// Destroys a bomb animation after 0.2 s.
    /// </summary>
    IEnumerator bombs_ani_destory(GameObject _obj)
    {
        if (_obj != null)
        {
            yield return new WaitForSeconds(0.2f);
            DestroyObject(_obj);
        }
        else
        {
            yield return null;
        }

    }

    /// <summary>
    /// Destroys a star burst after 0.5 s.
    /// </summary>
    IEnumerator level_ani_destory(GameObject _obj)
    {
        if (_obj != null)
        {
            yield return new WaitForSeconds(0.5f);
            Destroy(_obj);
        }
        else
        {
            yield return null;
        }
    }
    /// <summary>
    /// Destroys a short-lived effect after 0.5 s; several callers share it for text and particle
    /// objects.
    /// </summary>
    IEnumerator bombs_Text_destory(GameObject _obj)
    {
        if (_obj != null)
        {
            yield return new WaitForSeconds(0.5f);
            DestroyObject(_obj);
        }
        else
        {
            yield return null;
        }

    }


    /// <summary>
    /// Starts the clearing pass for everything in RemoveBlock: a sound, one-time effects per block,
    /// and a Block_any coroutine for each block not yet combined. With an empty queue it moves on
    /// to the special-block phase instead.
    /// </summary>
    public void Block_any_Start()
    {
        if (RemoveBlock.Count >= 1)
        {
            if (!User_Info.choco_time)
            {
                Util.PlaySound(User_Info.Sound.sound[1]);
            }
            else {
                Util.PlaySound(User_Info.Sound.sound[30]);
            }

            // The last queued entry is the one whose Block_any triggers Block_destroy, so its
            // coordinates are recorded before any coroutine starts.
            _arrx = RemoveBlock[RemoveBlock.Count - 1].Block_arr_x;
            _arry = RemoveBlock[RemoveBlock.Count - 1].Block_arr_y;


            string tmp;
            for (int i = 0; i < RemoveBlock.Count; i++)
            {
                // Blocks already combined are skipped, so a repeated call does not restart their
                // scaling.
                if (!Variable.Instance.Block_Data[RemoveBlock[i].Block_arr_x, RemoveBlock[i].Block_arr_y].Block_combine)
                {
                    // secondOBJ_List[2] is activated below after the effects play, which makes the
                    // effects run once per block even if this method runs again.
                    if (!Variable.Instance.Block_Data[RemoveBlock[i].Block_arr_x, RemoveBlock[i].Block_arr_y].Block_object.GetComponent<G_Block>().secondOBJ_List[2].activeSelf)
                    {
                        if (!Variable.Instance.Block_Data[RemoveBlock[i].Block_arr_x, RemoveBlock[i].Block_arr_y].change_monster_Block)
                        {
                            if (!Variable.Instance.delete_particle[RemoveBlock[i].Block_arr_x, RemoveBlock[i].Block_arr_y].activeSelf)
                            {
                                if (!Boom_Remove_effect_check.Contains(Variable.Instance.Block_Data[RemoveBlock[i].Block_arr_x, RemoveBlock[i].Block_arr_y]))
                                {

                                    // Tag "7" blocks get pig_particle. Others light the cell's
                                    // pooled delete particle, or its choco particle during
                                    // choco_time.
                                    if (Variable.Instance.Block_Data[RemoveBlock[i].Block_arr_x, RemoveBlock[i].Block_arr_y].Block_object.tag == "7")
                                    {
                                        GameObject _obj = Instantiate(G_Main.Instance.pig_particle, Vector3.zero, Quaternion.identity) as GameObject;
                                        _obj.transform.parent = G_Main.Instance.block_main.transform;
                                        _obj.transform.localScale = new Vector3(1f, 1f, 1f);
                                        _obj.transform.localPosition = Variable.Instance.Block_Data[RemoveBlock[i].Block_arr_x, RemoveBlock[i].Block_arr_y].Block_object.transform.localPosition;
                                        StartCoroutine("bombs_Text_destory", _obj);

                                    }
                                    else if (!User_Info.choco_time)
                                    {
                                        StartCoroutine(block_particle_destroy(Variable.Instance.delete_particle[RemoveBlock[i].Block_arr_x, RemoveBlock[i].Block_arr_y]));
                                    }
                                    else
                                    {
                                        StartCoroutine(block_particle_destroy(Variable.Instance.choco_particle[RemoveBlock[i].Block_arr_x, RemoveBlock[i].Block_arr_y]));
                                    }

                                }
                                // Bomb effect sprites appear only while combo is below 1, so later
                                // passes in a combo do not add them.
                                if (BoomBlock_effect_check.Contains(Variable.Instance.Block_Data[RemoveBlock[i].Block_arr_x, RemoveBlock[i].Block_arr_y])
                                    && Variable.Instance.Stage_Info.combo < 1)
                                {
                                    int _img_ran = UnityEngine.Random.Range(0, 2);
                                    GameObject _obj = Instantiate(G_Main.Instance.bomb_effect[_img_ran], Vector3.zero, Quaternion.identity) as GameObject;
                                    _obj.transform.parent = G_Main.Instance.target_trans[4].transform;
                                    _obj.transform.localScale = new Vector3(1f, 1f, 1f);
                                    _obj.transform.localPosition = Variable.Instance.Block_Data[RemoveBlock[i].Block_arr_x, RemoveBlock[i].Block_arr_y].Block_object.transform.localPosition;
                                    StartCoroutine("bombs_Text_destory", _obj);
                                }

                            }
                            // Marks the block as having had its effects; absorbed blocks are not
                            // marked.
                            Variable.Instance.Block_Data[RemoveBlock[i].Block_arr_x, RemoveBlock[i].Block_arr_y]
                                .Block_object.GetComponent<G_Block>().secondOBJ_List[2].SetActive(true);
                        }
                    }
                    // Builds the "xy" key that Block_any parses back into coordinates.
                    Util.inttostring[0] = RemoveBlock[i].Block_arr_x;
                    Util.inttostring[1] = RemoveBlock[i].Block_arr_y;
                    tmp = Util.string_connect(2);

                    StartCoroutine("Block_any", tmp);
                }

            }
        }
        else
        {
            // Nothing is left to clear, so the special-block phase runs.
            Change_Special_Block();
        }
    }


    /// <summary>
    /// Fires the type-700 block at (x, y). Block_type % 100 picks the pattern: 4 for the 3×3 area,
    /// 3 for its row and column, 1 for its row, 2 for its column. Hit cells go into
    /// Boom_Remove_Block, and any type-700 block hit that is not already queued is added to
    /// BoomBlock.
    /// </summary>
    public void boomMatch(int x, int y)
    {
        int j = 0;

        // For example, type 704 gives 4 and type 702 gives 2.
        j = ((Variable.Instance.Block_Data[x, y].Block_type) % 100);


        // bomb sprite

        GameObject bombs_sprite = Instantiate(G_Main.Instance.new_bombs[0], Vector3.zero, Quaternion.identity) as GameObject;
        bombs_sprite.transform.parent = G_Main.Instance.block_main.transform;
        bombs_sprite.transform.localPosition = Variable.Instance.Block_Data[x, y].Block_object.transform.localPosition;
        bombs_sprite.transform.localScale = Vector3.one;

        // A second object from new_bombs is placed at the same spot and destroyed when its
        // particle duration ends.
        GameObject bombs_sprite1 = Instantiate(G_Main.Instance.new_bombs[1], Vector3.zero, Quaternion.identity) as GameObject;
        bombs_sprite1.transform.parent = G_Main.Instance.block_main.transform;
        bombs_sprite1.transform.localPosition = Variable.Instance.Block_Data[x, y].Block_object.transform.localPosition;
        bombs_sprite1.transform.localScale = Vector3.one;
        StartCoroutine(particle_destroy(bombs_sprite1));

        // Each pattern shows only the children of the bomb animation whose tags belong to it: "0"
        // for the area, everything except "0" for the cross, "3"/"4" for the row and "1"/"2" for
        // the column.
        if (j == 4)
        {

            List<GameObject> _myboomAni = Util.Select_FindChild_List(bombs_sprite, true);

            for (int i = 0; i < _myboomAni.Count; i++)
            {
                _myboomAni[i].SetActive(false);
                if (_myboomAni[i].tag == "0")
                {
                    _myboomAni[i].SetActive(true);
                }

            }
            _myboomAni.RemoveRange(0, _myboomAni.Count);
            StartCoroutine("bombs_ani_destory", bombs_sprite);

            // Scans the 3×3 square around (x, y), skipping positions outside the 7×8 grid. For
            // example, a bomb at (0, 0) covers only (0..1, 0..1).
            for (int i = x - 1; i <= x + 1; i++)
            {
                for (int j1 = y - 1; j1 <= y + 1; j1++)
                {
                    if (i < 0 || i >= 7)
                    {
                        continue;
                    }
                    else if (j1 < 0 || j1 >= 8)
                    {
                        continue;
                    }
                    else if ((int)(Variable.Instance.Block_Data[i, j1].Block_type * 0.01) * 100 == 600 ||
                        (int)(Variable.Instance.Block_Data[i, j1].Block_type * 0.01) * 100 == 900 ||
                        Variable.Instance.Block_Data[i, j1].Block_Destroy_turn != 0)
                    {
                        // In the area pattern, fixed 600/900 cells and cells with destroy turns
                        // left are left out.
                        continue;
                    }

                    // The bomb's own cell is inside the square, so it is added too.
                    Boom_Remove_Block.Add(Variable.Instance.Block_Data[i, j1]);

                    // Type-700 blocks caught in the blast and not yet queued anywhere are added to
                    // BoomBlock so they can be fired in turn.
                    if ((int)(Variable.Instance.Block_Data[i, j1].Block_type * 0.01) * 100 == 700 &&
                    !RemoveBlock.Contains(Variable.Instance.Block_Data[i, j1]) && !BoomBlock.Contains(Variable.Instance.Block_Data[i, j1]))
                    {
                        BoomBlock.Add(Variable.Instance.Block_Data[i, j1]);
                    }
                }
            }

        }
        else if (j == 3)
        {

            // The cross pattern uses the block's stored Block_arr indices. It filters only on
            // destroy turns, so fixed cells are included, and the bomb's own cell is added once by
            // each loop.
            List<GameObject> _myboomAni = Util.Select_FindChild_List(bombs_sprite, true);
            for (int i = 0; i < _myboomAni.Count; i++)
            {
                _myboomAni[i].SetActive(true);
                if (_myboomAni[i].tag == "0")
                {
                    _myboomAni[i].SetActive(false);
                }
            }
            _myboomAni.RemoveRange(0, _myboomAni.Count);
            StartCoroutine("bombs_ani_destory", bombs_sprite);
            // The whole column, rows 0 to 7.
            for (int i = 0; i < 8; i++)
            {
                if (Variable.Instance.Block_Data[Variable.Instance.Block_Data[x, y].Block_arr_x, i].Block_Destroy_turn != 0)
                {
                    continue;
                }
                Boom_Remove_Block.Add(Variable.Instance.Block_Data[Variable.Instance.Block_Data[x, y].Block_arr_x, i]);

                if ((int)(Variable.Instance.Block_Data[Variable.Instance.Block_Data[x, y].Block_arr_x, i].Block_type * 0.01) * 100 == 700 &&
                !RemoveBlock.Contains(Variable.Instance.Block_Data[Variable.Instance.Block_Data[x, y].Block_arr_x, i]) && !BoomBlock.Contains(Variable.Instance.Block_Data[Variable.Instance.Block_Data[x, y].Block_arr_x, i]))
                {
                    BoomBlock.Add(Variable.Instance.Block_Data[Variable.Instance.Block_Data[x, y].Block_arr_x, i]);
                }
            }

            // The whole row, columns 0 to 6.
            for (int i = 0; i < 7; i++)
            {
                if (Variable.Instance.Block_Data[i, Variable.Instance.Block_Data[x, y].Block_arr_y].Block_Destroy_turn != 0)
                {
                    continue;
                }
                Boom_Remove_Block.Add(Variable.Instance.Block_Data[i, Variable.Instance.Block_Data[x, y].Block_arr_y]);

                if ((int)(Variable.Instance.Block_Data[i, Variable.Instance.Block_Data[x, y].Block_arr_y].Block_type * 0.01) * 100 == 700 &&
                !RemoveBlock.Contains(Variable.Instance.Block_Data[i, Variable.Instance.Block_Data[x, y].Block_arr_y]) &&
                !BoomBlock.Contains(Variable.Instance.Block_Data[i, Variable.Instance.Block_Data[x, y].Block_arr_y]))
                {
                    BoomBlock.Add(Variable.Instance.Block_Data[i, Variable.Instance.Block_Data[x, y].Block_arr_y]);
                }
            }

        }
        else if (j == 1)
        {

            // Row pattern: every column in the bomb's row.
            List<GameObject> _myboomAni = Util.Select_FindChild_List(bombs_sprite, true);
            for (int i = 0; i < _myboomAni.Count; i++)
            {
                _myboomAni[i].SetActive(false);
                if (_myboomAni[i].tag == "3" || _myboomAni[i].tag == "4")
                {
                    _myboomAni[i].SetActive(true);
                }

            }
            _myboomAni.RemoveRange(0, _myboomAni.Count);
            StartCoroutine("bombs_ani_destory", bombs_sprite);
            for (int i = 0; i < 7; i++)
            {
                if (Variable.Instance.Block_Data[i, Variable.Instance.Block_Data[x, y].Block_arr_y].Block_Destroy_turn != 0)
                {
                    continue;
                }
                Boom_Remove_Block.Add(Variable.Instance.Block_Data[i, Variable.Instance.Block_Data[x, y].Block_arr_y]);

                if ((int)(Variable.Instance.Block_Data[i, Variable.Instance.Block_Data[x, y].Block_arr_y].Block_type * 0.01) * 100 == 700 &&
                   !RemoveBlock.Contains(Variable.Instance.Block_Data[i, Variable.Instance.Block_Data[x, y].Block_arr_y]) && !BoomBlock.Contains(Variable.Instance.Block_Data[i, Variable.Instance.Block_Data[x, y].Block_arr_y]))
                {
                    BoomBlock.Add(Variable.Instance.Block_Data[i, Variable.Instance.Block_Data[x, y].Block_arr_y]);
                }
            }
        }
        else if (j == 2)
        {

            // Column pattern: every row in the bomb's column.
            List<GameObject> _myboomAni = Util.Select_FindChild_List(bombs_sprite, true);
            for (int i = 0; i < _myboomAni.Count; i++)
            {
                _myboomAni[i].SetActive(false);
                if (_myboomAni[i].tag == "1" || _myboomAni[i].tag == "2")
                {
                    _myboomAni[i].SetActive(true);
                }
            }
            _myboomAni.RemoveRange(0, _myboomAni.Count);
            StartCoroutine("bombs_ani_destory", bombs_sprite);
            for (int i = 0; i < 8; i++)
            {
                if (Variable.Instance.Block_Data[Variable.Instance.Block_Data[x, y].Block_arr_x, i].Block_Destroy_turn != 0)
                {
                    continue;
                }
                Boom_Remove_Block.Add(Variable.Instance.Block_Data[Variable.Instance.Block_Data[x, y].Block_arr_x, i]);

                if ((int)(Variable.Instance.Block_Data[Variable.Instance.Block_Data[x, y].Block_arr_x, i].Block_type * 0.01) * 100 == 700 &&
                   !RemoveBlock.Contains(Variable.Instance.Block_Data[Variable.Instance.Block_Data[x, y].Block_arr_x, i]) && !BoomBlock.Contains(Variable.Instance.Block_Data[Variable.Instance.Block_Data[x, y].Block_arr_x, i]))
                {
                    BoomBlock.Add(Variable.Instance.Block_Data[Variable.Instance.Block_Data[x, y].Block_arr_x, i]);
                }
            }

        }
    }

    /// <summary>
    /// Fills RemoveBlock from a tap at (x, y). Game_State 9 uses an item, either a single cell or
    /// every movable block of the tapped tag. Game_State 10 removes the tapped cell with a flying
    /// marker. Otherwise a flood fill of same-tag blocks is removed if it has at least 4 members.
    /// </summary>
    public void CheckBlockMatch(int x, int y)
    {
        List<Variable.Block> aArr = new List<Variable.Block>();
        // item_index 0 removes just the tapped cell; any other item removes all blocks sharing its
        // tag that have Block_Move set.
        if (Variable.Instance.Game_State == 9)
        {
            if (I_Control.Instance.item_index == 0)
            {
                if (!RemoveBlock.Contains(Variable.Instance.Block_Data[x, y]))
                {
                    RemoveBlock.Add(Variable.Instance.Block_Data[x, y]);
                    if ((int)(Variable.Instance.Block_Data[x, y].Block_type * 0.01) * 100 == 700 && !BoomBlock.Contains(Variable.Instance.Block_Data[x, y]))
                    {
                        BoomBlock.Add(Variable.Instance.Block_Data[x, y]);
                    }
                }
            }
            else
            {
                string _target_tag = Variable.Instance.Block_Data[x, y].Block_object.tag;

                for (int i = 0; i < 7; i++)
                {
                    for (int j = 0; j < 8; j++)
                    {
                        if (Variable.Instance.Block_Data[i, j].Block_object.tag == _target_tag && !RemoveBlock.Contains(Variable.Instance.Block_Data[i, j]) && Variable.Instance.Block_Data[i, j].Block_Move)
                        {
                            RemoveBlock.Add(Variable.Instance.Block_Data[i, j]);
                            if ((int)(Variable.Instance.Block_Data[i, j].Block_type * 0.01) * 100 == 700 && !BoomBlock.Contains(Variable.Instance.Block_Data[i, j]))
                            {
                                BoomBlock.Add(Variable.Instance.Block_Data[i, j]);
                            }
                        }

                    }
                }

            }
        }
        else if (Variable.Instance.Game_State == 10)
        {
            // Already-queued cells are ignored, so a repeated tap does not spawn a second marker.
            if (!RemoveBlock.Contains(Variable.Instance.Block_Data[x, y]))
            {
                RemoveBlock.Add(Variable.Instance.Block_Data[x, y]);
                // The marker starts at a fixed panel point and reaches 63 units below the block in
                // 0.1 s.
                GameObject _object = Instantiate(G_Main.Instance.result_bomb_obj[0], Vector3.zero, Quaternion.identity) as GameObject;
                _object.transform.parent = G_Main.Instance.target_trans[4].transform;
                _object.transform.localScale = new Vector3(0.5f, 0.5f, 1);
                _object.transform.localPosition = new Vector3(-246f, 484f, 1);
                _object.transform.name = "star_2";
                Util.PlaySound(User_Info.Sound.sound[5]);

                Vector3 _position = new Vector3(Variable.Instance.Block_Data[x, y].Block_object.transform.localPosition.x
                    , Variable.Instance.Block_Data[x, y].Block_object.transform.localPosition.y - 63, 1);

                iTween.MoveTo(_object, iTween.Hash("position", _position
                      , "easeType", iTween.EaseType.linear
                      , "time", 0.1f
                      , "islocal", true));

                if ((int)(Variable.Instance.Block_Data[x, y].Block_type * 0.01) * 100 == 700 && !BoomBlock.Contains(Variable.Instance.Block_Data[x, y]))
                {
                    BoomBlock.Add(Variable.Instance.Block_Data[x, y]);
                }
            }
        }
        else
        {
            // The flood fill adds blocks through neighbours, so the tapped block is included when
            // it passes type check 1 itself. For example, a 2×2 square of one tag yields 4 entries
            // and clears, while a straight line of 3 yields 3 and does not.
            CheckBlock(x, y, aArr);
            bool _not_hit = false;
            for (int i = 0; i < aArr.Count; i++)
            {
                if (aArr[i].change_monster_Block)
                {
                    _not_hit = true;
                }
            }
            // A group that contains a block being absorbed by Change_Mole is dropped whole.
            if (_not_hit)
            {
                aArr.RemoveRange(0, aArr.Count);
                return;
            }
            // Clears the recorded trigger cell; Block_any_Start sets it again from the queue.
            _arrx = -1;
            _arry = -1;



            if (aArr.Count >= 4)
            {
                // During choco_time, every qualifying neighbour of the group with no destroy turns
                // left is added, whatever its tag. The duplicates this creates are dropped by the
                // RemoveBlock Contains check below.
                if (User_Info.choco_time)
                {
                    List<Variable.Block> add_Variable = new List<Variable.Block>();

                    for (int k = 0; k < aArr.Count; k++)
                    {
                        if (aArr[k].Block_arr_x > 0)
                        {
                            if (Variable.Instance.Block_Data[aArr[k].Block_arr_x - 1, aArr[k].Block_arr_y].Block_Destroy_turn == 0)
                            {
                                if (Block_type_check(Variable.Instance.Block_Data[aArr[k].Block_arr_x - 1, aArr[k].Block_arr_y], 1))
                                {
                                    add_Variable.Add(Variable.Instance.Block_Data[aArr[k].Block_arr_x - 1, aArr[k].Block_arr_y]);
                                }
                            }

                        }
                        if (aArr[k].Block_arr_x < 6)
                        {
                            if (Variable.Instance.Block_Data[aArr[k].Block_arr_x + 1, aArr[k].Block_arr_y].Block_Destroy_turn == 0)
                            {
                                if (Block_type_check(Variable.Instance.Block_Data[aArr[k].Block_arr_x + 1, aArr[k].Block_arr_y], 1))
                                {
                                    add_Variable.Add(Variable.Instance.Block_Data[aArr[k].Block_arr_x + 1, aArr[k].Block_arr_y]);
                                }
                            }
                        }
                        if (aArr[k].Block_arr_y > 0)
                        {
                            if (Variable.Instance.Block_Data[aArr[k].Block_arr_x, aArr[k].Block_arr_y - 1].Block_Destroy_turn == 0)
                            {
                                if (Block_type_check(Variable.Instance.Block_Data[aArr[k].Block_arr_x, aArr[k].Block_arr_y - 1], 1))
                                {
                                    add_Variable.Add(Variable.Instance.Block_Data[aArr[k].Block_arr_x, aArr[k].Block_arr_y - 1]);
                                }
                            }
                        }
                        if (aArr[k].Block_arr_y < 7)
                        {
                            if (Variable.Instance.Block_Data[aArr[k].Block_arr_x, aArr[k].Block_arr_y + 1].Block_Destroy_turn == 0)
                            {
                                if (Block_type_check(Variable.Instance.Block_Data[aArr[k].Block_arr_x, aArr[k].Block_arr_y + 1], 1))
                                {
                                    add_Variable.Add(Variable.Instance.Block_Data[aArr[k].Block_arr_x, aArr[k].Block_arr_y + 1]);
                                }
                            }
                        }
                    }
                    aArr.AddRange(add_Variable);
                }

                // Each entry is queued once; type-700 members are also queued in BoomBlock.
                for (int k = 0; k < aArr.Count; k++)
                {
                    if (!RemoveBlock.Contains(aArr[k]))
                    {
                        RemoveBlock.Add(aArr[k]);

                        if ((int)(aArr[k].Block_type * 0.01) * 100 == 700 && !BoomBlock.Contains(aArr[k]))
                        {
                            BoomBlock.Add(aArr[k]);

                        }


                    }



                }


            }
            aArr.RemoveRange(0, aArr.Count);
        }
    }

    /// <summary>
    /// Depth-first flood fill through orthogonal neighbours with the same tag, no destroy turns
    /// left and type check 1. bArr doubles as the visited set, so every block is added once and the
    /// recursion is at most 56 deep.
    /// </summary>
    void CheckBlock(int x, int y, List<Variable.Block> bArr)
    {

        // Bounds are tested before indexing, so x-1 and x+1 stay within columns 0 to 6 and y±1
        // within rows 0 to 7.
        if (x > 0 && Variable.Instance.Block_Data[x - 1, y].Block_object.tag == Variable.Instance.Block_Data[x, y].Block_object.tag &&
            Variable.Instance.Block_Data[x - 1, y].Block_Destroy_turn == 0)
        {
            if (Block_type_check(Variable.Instance.Block_Data[x - 1, y], 1) && !bArr.Contains(Variable.Instance.Block_Data[x - 1, y]))
            {
                bArr.Add(Variable.Instance.Block_Data[x - 1, y]);
                CheckBlock(x - 1, y, bArr);
            }

        }
        if (x < 6 && Variable.Instance.Block_Data[x + 1, y].Block_object.tag == Variable.Instance.Block_Data[x, y].Block_object.tag &&
            Variable.Instance.Block_Data[x + 1, y].Block_Destroy_turn == 0)
        {
            if (Block_type_check(Variable.Instance.Block_Data[x + 1, y], 1) && !bArr.Contains(Variable.Instance.Block_Data[x + 1, y]))
            {
                bArr.Add(Variable.Instance.Block_Data[x + 1, y]);
                CheckBlock(x + 1, y, bArr);
            }
        }
        if (y > 0 && Variable.Instance.Block_Data[x, y - 1].Block_object.tag == Variable.Instance.Block_Data[x, y].Block_object.tag && Variable.Instance.Block_Data[x, y - 1].Block_Destroy_turn == 0)
        {
            if (Block_type_check(Variable.Instance.Block_Data[x, y - 1], 1) && !bArr.Contains(Variable.Instance.Block_Data[x, y - 1]))
            {
                bArr.Add(Variable.Instance.Block_Data[x, y - 1]);
                CheckBlock(x, y - 1, bArr);
            }
        }
        if (y < 7 && Variable.Instance.Block_Data[x, y + 1].Block_object.tag == Variable.Instance.Block_Data[x, y].Block_object.tag && Variable.Instance.Block_Data[x, y + 1].Block_Destroy_turn == 0)
        {
            if (Block_type_check(Variable.Instance.Block_Data[x, y + 1], 1) && !bArr.Contains(Variable.Instance.Block_Data[x, y + 1]))
            {
                bArr.Add(Variable.Instance.Block_Data[x, y + 1]);
                CheckBlock(x, y + 1, bArr);
            }
        }
    }

    /// <summary>
    /// Applies a hit to the obstacle at (x, y) when an orthogonal neighbour is queued in
    /// RemoveBlock. With _checked false, types 100–300, 800 and 1000 react; with _checked true,
    /// only type 900 does.
    /// </summary>
    public void CheckBlock_JustONE(int x, int y, bool _checked)
    {
        if (Variable.Instance.Block_Data[x, y].change_monster_Block)
        {
            return;
        }

        // The last matching horizontal and vertical neighbours set _match_x and _match_y
        // separately. For example, if both the left and lower neighbours are queued, the pair
        // becomes (x-1, y+1).
        int _match_x = x, _match_y = y;
        bool _match_check = false;
        if (x > 0 && RemoveBlock.Contains(Variable.Instance.Block_Data[x - 1, y]))
        {
            _match_check = true;
            _match_x = x - 1;
        }
        if (x < 6 && RemoveBlock.Contains(Variable.Instance.Block_Data[x + 1, y]))
        {
            _match_check = true;
            _match_x = x + 1;
        }
        if (y > 0 && RemoveBlock.Contains(Variable.Instance.Block_Data[x, y - 1]))
        {
            _match_check = true;
            _match_y = y - 1;
        }
        if (y < 7 && RemoveBlock.Contains(Variable.Instance.Block_Data[x, y + 1]))
        {
            _match_check = true;
            _match_y = y + 1;
        }

        if (_match_check && !_checked)
        {
            // The hundreds part selects the case, so 1000 covers types 1000 to 1099.
            switch ((int)((Variable.Instance.Block_Data[x, y].Block_type * 0.01)) * 100)
            {
                case 100:
                            case 200:
                    {
                        Variable.Instance.Block_Data[x, y].Block_Destroy_turn--;
                        Util.PlaySound(User_Info.Sound.sound[2]);
                        if ((int)((Variable.Instance.Block_Data[x, y].Block_type * 0.01)) * 100 == 100)
                        {
                            GameObject _pang = Instantiate(SetBlock.Instance.Block_one_Set("effect_chocoblock_pang"), Vector3.zero, Quaternion.identity) as GameObject;
                            _pang.transform.parent = Variable.Instance.Block_Data[x, y].Block_object.transform;
                            _pang.transform.localScale = Vector3.one;
                            _pang.transform.localPosition = Vector3.zero;
                            _pang.transform.name = "effect_chocoblock_pang";

                            StartCoroutine(particle_destroy(_pang));
                        }
                        // When the turns run out, the block becomes plain, taking its type from
                        // its object's tag. For type 100 in game_type 0, the first target row
                        // whose hundreds part is 100 is also charged, with a floor of 0.
                        if (Variable.Instance.Block_Data[x, y].Block_Destroy_turn <= 0)
                        {

                            if ((int)((Variable.Instance.Block_Data[x, y].Block_type * 0.01)) * 100 == 100 && Variable.Instance.Stage_Info.game_type == 0)
                            {
                                for (int i = 0; i < Variable.Instance.Stage_Info.Target.Length / 2; i++)
                                {
                                    if ((int)((Variable.Instance.Stage_Info.Target[i, 0]) * 0.01) * 100 == (int)((Variable.Instance.Block_Data[x, y].Block_type * 0.01)) * 100)
                                    {
                                        Util.Debug_PJO(" CheckBlock_JustONE    ");
                                        Variable.Instance.Stage_Info.Target[i, 1]--;
                                        if (Variable.Instance.Stage_Info.Target[i, 1] < 0)
                                        {
                                            Variable.Instance.Stage_Info.Target[i, 1] = 0;
                                        }
                                        break;
                                    }
                                }
                            }




                            DestroyObject(Variable.Instance.Block_Data[x, y].Special_object);

                            Variable.Instance.Block_Data[x, y].Block_Destroy_turn = 0;
                            Variable.Instance.Block_Data[x, y].Block_Move = true;
                            Variable.Instance.Block_Data[x, y].Change_block_turn = 3;
                            Variable.Instance.Block_Data[x, y].Block_type = int.Parse(Variable.Instance.Block_Data[x, y].Block_object.tag);

                        }
                        else
                        {
                            // While turns remain, only the overlay children whose tag equals the
                            // remaining count stay visible. For example, with 2 turns left only
                            // children tagged "2" show.
                            List<GameObject> _objlist = Util.Select_FindChild_List(Variable.Instance.Block_Data[x, y].Special_object, true);
                            for (int i = 0; i < _objlist.Count; i++)
                            {
                                _objlist[i].SetActive(false);
                                Util.inttostring[0] = Variable.Instance.Block_Data[x, y].Block_Destroy_turn;
                                if (_objlist[i].tag == Util.string_connect(1))
                                {
                                    _objlist[i].SetActive(true);
                                }
                            }
                            _objlist.RemoveRange(0, _objlist.Count);
                        }
                        break;
                    }
                // Type 300 loses one turn and switches its visible overlay to the "3sb04_" sprite.
                // Setting mole_hit makes Update schedule hit_Mole_Reset, which restores the sprite
                // and frees the block once its turns are gone.
                case 300:
                    {
                        Variable.Instance.Block_Data[x, y].Block_Destroy_turn--;


                        if ((int)((Variable.Instance.Block_Data[x, y].Block_type * 0.01)) * 100 == 300)
                        {
                            Util.inttostring[0] = x;
                            Util.inttostring[1] = y;
                            string _scri = Util.string_connect(2);
                            int _tmptag = int.Parse(Variable.Instance.Block_Data[x, y].Block_object.tag);
                            List<GameObject> _objlist = Util.Select_FindChild_List(Variable.Instance.Block_Data[x, y].Special_object, true);

                            for (int i = 0; i < _objlist.Count; i++)
                            {
                                if (_objlist[i].activeSelf)
                                {
                                    _objlist[i].GetComponent<UISprite>().spriteName = Util.string_converting("3sb04_", _tmptag - 1, string.Empty);
                                }

                            }
                            _objlist.RemoveRange(0, _objlist.Count);
                            mole_hit = true;
                        }

                        break;
                    }
                // Type 800 is freed when its turns run out. Its base sprite and secondOBJ become
                // visible, and the block takes secondOBJ's tag and then its type from that tag.
                case 800:
                    {
                        Variable.Instance.Block_Data[x, y].Block_Destroy_turn--;
                        if (Variable.Instance.Block_Data[x, y].Block_Destroy_turn <= 0)
                        {
                            Variable.Instance.Block_Data[x, y].Block_Destroy_turn = 0;
                            Variable.Instance.Block_Data[x, y].Change_block_turn = 3;
                            Variable.Instance.Block_Data[x, y].Block_Move = true;
                            DestroyObject(Variable.Instance.Block_Data[x, y].Special_object);
                            Variable.Instance.Block_Data[x, y].Block_object.GetComponent<UISprite>().enabled = true;
                            Variable.Instance.Block_Data[x, y].Block_object.GetComponent<G_Block>().secondOBJ.SetActive(true);
                            if ((int)((Variable.Instance.Block_Data[x, y].Block_type * 0.01)) * 100 == 800)
                            {
                                Variable.Instance.Block_Data[x, y].Block_object.tag = Variable.Instance.Block_Data[x, y].Block_object.GetComponent<G_Block>().secondOBJ.tag;
                            }
                            Variable.Instance.Block_Data[x, y].Block_type = int.Parse(Variable.Instance.Block_Data[x, y].Block_object.tag);
                        }
                        break;
                    }
                // Type 1000 is replaced on the first hit by a random special on a new base block.
                // Stages above 200 draw from seven specials instead of six, adding 901.
                case 1000:
                    {
                        GameObject _Obj;
                        Variable.Block _block;
                        _block = new Variable.Block();
                        Variable.Block _beforeBlock;
                        _beforeBlock = new Variable.Block();
                        string _str = string.Empty;
                        GameObject _ani_obj;
                        int _ranblock = 0;
                        int _chagneIndex = 0;

                        _beforeBlock = Variable.Instance.Block_Data[x, y];

                        DestroyObject(Variable.Instance.Block_Data[x, y].Block_object);

                        if (Variable.Instance.Stage_Info.stage > 200)
                        {
                            _ranblock = UnityEngine.Random.Range(0, 7);
                            switch (_ranblock)
                            {
                                case 0: { _chagneIndex = 701; break; };
                                case 1: { _chagneIndex = 702; break; };
                                case 2: { _chagneIndex = 703; break; };
                                case 3: { _chagneIndex = 704; break; };
                                case 4: { _chagneIndex = 201; break; };
                                case 5: { _chagneIndex = 103; break; };
                                case 6: { _chagneIndex = 901; break; };
                            }
                        }
                        else
                        {
                            _ranblock = UnityEngine.Random.Range(0, 6);
                            switch (_ranblock)
                            {
                                case 0: { _chagneIndex = 701; break; };
                                case 1: { _chagneIndex = 702; break; };
                                case 2: { _chagneIndex = 703; break; };
                                case 3: { _chagneIndex = 704; break; };
                                case 4: { _chagneIndex = 201; break; };
                                case 5: { _chagneIndex = 103; break; };
                            }
                        }

                        // The base icon is random from 1 to 6, except that 901 is built on base 0.
                        _ranblock = UnityEngine.Random.Range(1, 7);
                        if (_chagneIndex == 901)
                        {
                            _ranblock = 0;
                        }

                        _str = string.Format("block_{0}", _ranblock.ToString());
                        _Obj = Instantiate(SetBlock.Instance.Block_one_Set(_str),
                            Vector3.zero, Quaternion.identity) as GameObject;

                        // The new object is parented under the matched neighbour's container and
                        // keeps the old object's local position and stored coordinates.
                        _Obj.transform.parent = Variable.Instance.Block_Data[_match_x, _match_y].Block_object.transform.parent;
                        _Obj.transform.localPosition = _beforeBlock.Block_object.transform.localPosition;
                        _Obj.transform.localScale = new Vector3(1f, 1f, 1f);
                        _Obj.transform.name = string.Format("{0}",x) + string.Format("_{0}",y);

                        _block.SetBlock((int)_ranblock, x, y, _Obj, _beforeBlock.x, _beforeBlock.y, _ranblock);
                        Variable.Instance.Block_Data[x, y] = _block.getBlock();
                        Variable.Instance.Block_Data[x, y].Special_object = null;
                        Variable.Instance.Block_Data[x, y].Block_Destroy_turn = 0;
                        Variable.Instance.Block_Data[x, y].Change_block_turn = 3;

                        Variable.Instance.Block_Data[x, y].Block_Move = true;
                        Variable.Instance.Block_Data[x, y].Block_object.GetComponent<UISprite>().enabled = true;
                        Variable.Instance.Block_Data[x, y].Block_object.GetComponent<G_Block>().secondOBJ.SetActive(true);

                        _ani_obj = Instantiate(G_Main.Instance.random_particle, Vector3.zero, Quaternion.identity) as GameObject;
                        _ani_obj.transform.parent = Variable.Instance.Block_Data[x, y].Block_object.transform;
                        _ani_obj.transform.localScale = new Vector3(1f, 1f, 1f);

                        _ani_obj.transform.localPosition = Vector3.zero;

                        StartCoroutine("bombs_Text_destory", _ani_obj);
                        // The effect object is removed after 0.5 s, and the chosen special is
                        // applied to the fresh block last.
                        SetBlock.Instance.Special_Block_setting(_chagneIndex, ref Variable.Instance.Block_Data[x, y]);
                        break;
                    }
            }
        }
        else if (_match_check && _checked)
        {
            GameObject _Obj;
            Variable.Block _block;
            _block = new Variable.Block();
            Variable.Block _beforeBlock;
            _beforeBlock = new Variable.Block();
            string _str = string.Empty;
            GameObject _ani_obj;

            Util.Debug_PJO("     700  " + Variable.Instance.Block_Data[x, y].Block_type);

            // With _checked true, only type 900 reacts. It becomes a plain block with the matched
            // neighbour's tag, while the cream particle stays as a child of the new object.
            switch ((int)((Variable.Instance.Block_Data[x, y].Block_type * 0.01)) * 100)
            {
                case 900:
                    {
                        _beforeBlock = Variable.Instance.Block_Data[x, y];

                        DestroyObject(Variable.Instance.Block_Data[x, y].Block_object);

                        // The neighbour's tag both names the prefab and is parsed as the new
                        // block's type, so it must be numeric.
                        _str = string.Format("block_{0}", Variable.Instance.Block_Data[_match_x, _match_y].Block_object.tag);
                        _Obj = Instantiate(SetBlock.Instance.Block_one_Set(_str),
                            Vector3.zero, Quaternion.identity) as GameObject;

                        _Obj.transform.parent = Variable.Instance.Block_Data[_match_x, _match_y].Block_object.transform.parent;
                        _Obj.transform.localPosition = _beforeBlock.Block_object.transform.localPosition;
                        _Obj.transform.localScale = new Vector3(1f, 1f, 1f);
                        _Obj.transform.name = string.Format("{0}",x) + string.Format("_{0}", y);

                        _block.SetBlock((int)int.Parse(Variable.Instance.Block_Data[_match_x, _match_y].Block_object.tag)
                            , x, y, _Obj, _beforeBlock.x, _beforeBlock.y, int.Parse(Variable.Instance.Block_Data[_match_x, _match_y].Block_object.tag));
                        Variable.Instance.Block_Data[x, y] = _block.getBlock();
                        Variable.Instance.Block_Data[x, y].Special_object = null;
                        Variable.Instance.Block_Data[x, y].Block_Destroy_turn = 0;
                        Variable.Instance.Block_Data[x, y].Change_block_turn = 3;

                        Variable.Instance.Block_Data[x, y].Block_Move = true;
                        Variable.Instance.Block_Data[x, y].Block_object.GetComponent<UISprite>().enabled = true;
                        Variable.Instance.Block_Data[x, y].Block_object.GetComponent<G_Block>().secondOBJ.SetActive(true);

                        _ani_obj = Instantiate(G_Main.Instance.cream_particle, Vector3.zero, Quaternion.identity) as GameObject;
                        _ani_obj.transform.parent = Variable.Instance.Block_Data[x, y].Block_object.transform;
                        _ani_obj.transform.localScale = new Vector3(1f, 1f, 1f);

                        _ani_obj.transform.localPosition = Vector3.zero;
                        break;
                    }
                default:
                    {
                        break;
                    }

            }
        }
        else
        {

        }



    }

    /// <summary>
    /// Runs after a type-300 hit. It restores the normal "3sb_" overlay sprite on every type-300
    /// block, and frees each one whose turns are used up into a plain block typed by its tag.
    /// </summary>
    void hit_Mole_Reset()
    {
            for (int x = 0; x < 7; x++)
            {
                for (int y = 0; y < 8; y++)
                {
                    if (Variable.Instance.Block_Data[x, y].Special_object != null && (int)((Variable.Instance.Block_Data[x, y].Block_type * 0.01)) * 100 == 300)
                    {
                        int _tmptag = int.Parse(Variable.Instance.Block_Data[x, y].Block_object.tag);
                        List<GameObject> _objlist = Util.Select_FindChild_List(Variable.Instance.Block_Data[x, y].Special_object, true);

                        for (int i = 0; i < _objlist.Count; i++)
                        {
                            if (_objlist[i].activeSelf)
                            {
                                _objlist[i].GetComponent<UISprite>().spriteName = Util.string_converting("3sb_", _tmptag - 1, string.Empty);
                            }

                        }
                        _objlist.RemoveRange(0, _objlist.Count);

                        // A block that still has turns keeps its overlay and stays a type-300
                        // block.
                        if (Variable.Instance.Block_Data[x, y].Block_Destroy_turn <= 0)
                        {
                            Variable.Instance.Block_Data[x, y].Block_Destroy_turn = 0;
                            Variable.Instance.Block_Data[x, y].Change_block_turn = 3;
                            Variable.Instance.Block_Data[x, y].Block_Move = true;
                            DestroyObject(Variable.Instance.Block_Data[x, y].Special_object);

                            Variable.Instance.Block_Data[x, y].Block_object.GetComponent<UISprite>().enabled = true;
                            Variable.Instance.Block_Data[x, y].Block_object.GetComponent<G_Block>().secondOBJ.SetActive(true);
                            Variable.Instance.Block_Data[x, y].Block_type = int.Parse(Variable.Instance.Block_Data[x, y].Block_object.tag);
                        }

                    }


                }
            }


        // Clearing the flag stops Update from scheduling more calls.
        mole_hit = false;
    }

    /// <summary>
    /// Reports whether a block counts for a given purpose. Mode 0 accepts plain blocks only. Mode 1
    /// accepts plain, 400, 500, 700 and 800 blocks, or exactly 1000. Any other mode accepts plain,
    /// 400 and 700.
    /// </summary>
    public bool Block_type_check(Variable.Block obj, int check_type)
    {
        // Type 600 and tag "0" are always rejected. The tag must parse as an integer, or int.Parse
        // throws.
        if ((int)(obj.Block_type * 0.01) * 100 == 600 || int.Parse(obj.Block_object.tag) == 0)
        {
            return false;
        }


        if (check_type == 0)
        {
            if ((int)(obj.Block_type * 0.01) * 100 == 0)
            {
                return true;

            }
            else
            {
                return false;
            }
        }
        else if (check_type == 1)
        {
            // 1000 is tested as an exact value, so type 1003 (hundreds part 1000) fails mode 1.
            if ((int)(obj.Block_type * 0.01) * 100 == 0 || (int)(obj.Block_type * 0.01) * 100 == 700
                || (int)(obj.Block_type * 0.01) * 100 == 800 || (int)(obj.Block_type * 0.01) * 100 == 400
                || (int)(obj.Block_type * 0.01) * 100 == 500 || obj.Block_type == 1000)
            {
                return true;

            }
            else
            {
                return false;
            }
        }
        // Block_destroy uses this mode (2) for target counting.
        if ((int)(obj.Block_type * 0.01) * 100 == 700 || (int)(obj.Block_type * 0.01) * 100 == 400 || (int)(obj.Block_type * 0.01) * 100 == 0)
        {
            return true;
        }
        else
        {
            return false;
        }

    }


}
