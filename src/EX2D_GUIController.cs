using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the ex2D screens: Open shows the screen and plays its open clip, Close plays the close
/// clip and then hides it. The escape key reaches OnEscape while the screen is shown and no clip
/// is running.
/// </summary>
public class EX2D_GUIController : MonoBehaviour
{
	private bool m_Busy;

	protected void Awake()
	{
		Initialize();
	}

	protected void Update()
	{
		if (!m_Busy && Input.GetKeyDown(KeyCode.Escape))
		{
			OnEscape();
		}
	}

	public virtual void Initialize()
	{
		gameObject.SetActive(false);
	}

	public virtual void Open(string animationName)
	{
		gameObject.SetActive(true);
		PlayOpenAnimation(animationName);
	}

	public virtual void Close(string animationName)
	{
		PlayCloseAnimation(animationName);
	}

	protected virtual void PlayOpenAnimation(string animationName)
	{
		m_Busy = true;
		StopAllCoroutines();
		StartCoroutine(IE_PlayAnimation(animationName, OnOpened));
	}

	protected virtual void PlayCloseAnimation(string animationName)
	{
		m_Busy = true;
		StopAllCoroutines();
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(IE_PlayAnimation(animationName, OnClosed));
		}
		else
		{
			OnClosed();
		}
	}

	public virtual void OnOpened()
	{
		m_Busy = false;
	}

	public virtual void OnClosed()
	{
		m_Busy = false;
		gameObject.SetActive(false);
	}

	public virtual void OnEscape()
	{
		Close(string.Empty);
	}

	/// <summary>
	/// A missing Animation or clip ends at once, so the callback still runs.
	/// </summary>
	private IEnumerator IE_PlayAnimation(string animationName, System.Action onEnd)
	{
		Animation anim = animation;
		if (anim != null && !string.IsNullOrEmpty(animationName))
		{
			anim.Stop();
			anim.Play(animationName);
			while (anim.IsPlaying(animationName))
			{
				yield return null;
			}
		}
		onEnd();
	}
}
