// Stand-in for the KSSWebview web-view plug-in, which cannot be had here: it prints the page that it
// was given when it opens, and shows it, its object active, until it is closed.
using System;
using UnityEngine;

public class KSSWebview : MonoBehaviour
{
	private string m_url;

	public void setUrl(string url)
	{
		m_url = url;
	}

	public void onOpen(Action opened)
	{
		gameObject.SetActive(true);
		Engine.Print("page", "open " + m_url);
		if (opened != null) opened();
	}

	public void onClose()
	{
		gameObject.SetActive(false);
		Engine.Print("page", "close " + m_url);
	}
}
