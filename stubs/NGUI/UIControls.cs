// Stand-in for NGUI's controls (UISlider, UIInput, UIDragObject, UIButton, UIButtonScale, UIButtonMessage): plain components; the messages they answer come from UICamera (Host.Tap / Host.Drag).
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class UISlider : MonoBehaviour
{
	[SerializeField] float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}

	public override string DumpText() { return "slider:" + mValue; }
}

public class UIInput : MonoBehaviour
{
	[SerializeField] string mValue = "";

	public string value
	{
		get { return mValue; }
		set { mValue = value ?? ""; }
	}

	public override string DumpText() { return "input:" + mValue; }
}

// Moves target by the drag; a null target does not move.
public class UIDragObject : MonoBehaviour
{
	public Transform target;

	void OnDrag(Vector2 delta)
	{
		if (target != null)
			target.localPosition += new Vector3(delta.x, delta.y, 0f);
	}
}

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		foreach (EventDelegate d in onClick) d.Execute();
	}
}

// NGUI's EventDelegate: a method of a target chosen in the editor, called with its parameters left empty (their defaults, else null).
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public void Execute()
	{
		MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		method.Invoke(target, method.GetParameters().Select(p => p.HasDefaultValue ? p.DefaultValue : null).ToArray());
	}
}

// Scales the button by pressed while held (at once, no tween).
public class UIButtonScale : MonoBehaviour
{
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);

	Vector3 mScale;
	bool mStarted;

	void Start()
	{
		if (mStarted)
			return;
		mStarted = true;
		mScale = transform.localScale;
	}

	void OnPress(bool isPressed)
	{
		if (!enabled)
			return;
		Start();
		transform.localScale = isPressed ? Vector3.Scale(mScale, pressed) : mScale;
	}
}

// On a click sends functionName to target (itself when none) with the button as argument.
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (!enabled || string.IsNullOrEmpty(functionName))
			return;
		if (target == null)
			target = gameObject;
		target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
