using UnityEngine;

/// <summary>
/// A game component of the App (tracking, purchases, notifications, ...). The App creates one of
/// each type its game lists, with the game's arguments, and calls initializeOnMainThread on those
/// that need the main thread; server syncs reach every component.
/// </summary>
public abstract class AppComponent
{
	public string componentName;
	protected string gameName;
	protected string gameObjectName;

	public AppComponent(string gameName, string gameObjectName)
	{
		this.gameName = gameName;
		this.gameObjectName = gameObjectName;
		componentName = GetType().Name;
	}

	public virtual bool RunInMainThread
	{
		get
		{
			return false;
		}
	}

	public virtual void initializeOnMainThread()
	{
	}

	/// <summary>Called after the first server sync.</summary>
	public virtual void initialUpdate()
	{
	}

	/// <summary>Called after every later server sync.</summary>
	public virtual void update()
	{
	}

	protected void Log(string message)
	{
		Debug.Log(componentName + ": " + message);
	}
}
