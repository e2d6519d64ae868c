using System;
using System.IO;
using System.Reflection;
using SpotDiff;
using UnityEngine;
using Xunit;

// The engine's state is global, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does, on fresh save data, and types the player's commands.
/// </summary>
public static class Game
{
	static StringWriter s_out = new StringWriter();

	// Fresh save data: the databases are opened anew in an empty folder.
	public static void NewData()
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "spotdiff-tests", Guid.NewGuid().ToString("N"));
		DbHelperSpotDiff.GetInstance().ResetDB(SqliteDatabase.eTarget.USER_STORAGE);
	}

	// A new process as far as the game's static state goes: first boot, no answers counted.
	public static void Start(params string[] args)
	{
		NewData();
		typeof(InGameSceneTitle).GetField("m_firstBoot", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
		typeof(InGameNextViewController).GetField("m_correctCount", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
		Sound.soundSeSwitch = Sound.soundBgmSwitch = true;
		s_out = new StringWriter();
		Engine.Out = s_out;
		Scene.Build(args);
	}

	// Runs the commands and gives what the game printed meanwhile.
	public static string Run(params string[] commands)
	{
		return Printed(() => { foreach (string command in commands) Engine.Command(command); });
	}

	// What the game printed while the action ran.
	public static string Printed(Action action)
	{
		int from = s_out.GetStringBuilder().Length;
		action();
		return s_out.ToString().Substring(from);
	}

	// From the start through the splash and the title to the stage list of pack 1.
	public static string ToStageList(params string[] args)
	{
		Start(args);
		return Run("wait 13", "click TitleView/Start", "wait 3");
	}

	// A question of pack 1 opened from the stage list, the one before it cleared, its info view
	// closed if it has one.
	public static string ToQuestion(int no, params string[] args)
	{
		Start(args);
		if (no > 1) InGameSave.StageClear(1, no - 1);
		return Run("wait 13", "click TitleView/Start", "wait 3", "click QuestionButton(Clone)#" + no, "wait 4", "send Game OnInfoViewClose", "wait 1");
	}

	// The question answered by a tap at X,Y of the picture and find, up to the answer page.
	public static string Answer(float x, float y)
	{
		return Run("tap QuestionView " + (540 + x) + " " + (1060 + y), "click Find", "wait 4", "click ResultView/Next", "wait 3");
	}

	public static T Get<T>(object target, string field)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) return (T)f.GetValue(target);
		}
		throw new MissingFieldException(field);
	}
}
