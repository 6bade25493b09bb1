// Stand-in for NGUI, the scene's UI kit: the widgets, buttons, event delegates, typewriter and tween
// that this project calls, doing their work; drawing them is the renderer's and is not rebuilt.
using System.Collections.Generic;
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public class UITexture : MonoBehaviour
{
	public Texture mainTexture;
}

public class UISprite : MonoBehaviour
{
	public string spriteName;
}

public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled
	}
	
	public State state;
	
	public void SetState(State state, bool instant)
	{
		this.state = state;
	}
}

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
}

/// <summary>
/// A public method of a target, called by name.
/// </summary>
public class EventDelegate
{
	MonoBehaviour m_Target;
	string m_MethodName;
	
	public EventDelegate(MonoBehaviour target, string methodName)
	{
		m_Target = target;
		m_MethodName = methodName;
	}
	
	public void Execute()
	{
		m_Target.GetType().GetMethod(m_MethodName).Invoke(m_Target, null);
	}
	
	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate del in list.ToArray())
		{
			del.Execute();
		}
	}
}

/// <summary>
/// Types its UILabel's text at charsPerSecond, then runs onFinished.
/// </summary>
public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 20;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	bool m_Active = true;
	string m_FullText;
	float m_Typed;
	
	public bool isActive
	{
		get { return m_Active; }
	}
	
	void Update()
	{
		if (!m_Active)
		{
			return;
		}
		UILabel label = GetComponent<UILabel>();
		if (m_FullText == null)
		{
			m_FullText = label.text;
		}
		m_Typed += charsPerSecond * Time.deltaTime;
		label.text = m_FullText.Substring(0, System.Math.Min((int)m_Typed, m_FullText.Length));
		if (label.text.Length == m_FullText.Length)
		{
			m_Active = false;
			EventDelegate.Execute(onFinished);
		}
	}
}

/// <summary>
/// Takes value from `from` to `to` over duration seconds, then runs what SetOnFinished set.
/// </summary>
public class TweenAlpha : MonoBehaviour
{
	public float from = 1;
	public float to = 1;
	public float duration = 1;
	public float value;
	EventDelegate m_OnFinished;
	float m_Elapsed;
	
	public void SetOnFinished(EventDelegate del)
	{
		m_OnFinished = del;
	}
	
	void Update()
	{
		m_Elapsed += Time.deltaTime;
		float part = System.Math.Min(m_Elapsed / duration, 1);
		value = from + (to - from) * part;
		if (part < 1)
		{
			return;
		}
		enabled = false;
		if (m_OnFinished != null)
		{
			m_OnFinished.Execute();
		}
	}
}
