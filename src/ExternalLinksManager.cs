using System.Collections.Generic;

/// <summary>
/// UI that holds links out of the game (a dialog with external links). Registered with
/// ExternalLinksManager while on screen; Show(false) takes it off screen.
/// </summary>
public interface IExternalLink
{
	/// <summary>Always on screen (not a dialog that is opened and closed).</summary>
	bool IsStatic { get; }
	void Show(bool param);
	void CreateLink();
	void DestroyLink();
}

/// <summary>
/// Keeps the external links that are on screen, each once.
/// </summary>
public class ExternalLinksManager
{
	public static readonly ExternalLinksManager Instance = new ExternalLinksManager();

	private readonly List<IExternalLink> links = new List<IExternalLink>();

	public void AddLink(IExternalLink link)
	{
		if(!links.Contains(link))
			links.Add(link);
	}

	public void DeleteLink(IExternalLink link)
	{
		links.Remove(link);
	}
}
