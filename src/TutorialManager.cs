/*
 * Persistent singleton that owns every tutorial step. Awake instantiates the steps from prefabs in
 * array order and restores their completion flags from tutorialProgress.xml. CheckForTutorialStep
 * applies the first step in that order whose conditions hold. Each step's completion event
 * triggers a save of all flags, and steps query one another's progress through WasStepCompleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class TutorialManager : MonoBehaviour 
{
	public static readonly int RACES_COUNT_AFTER_TUTORIAL = 3; 

	public GameObject[] m_tutorialStepsPrefabs;

	private List<BaseTutorialStep> m_tutorialSteps;
	private static TutorialManager m_instance;
	private string m_filePath;
	
	public bool WasStepCompleted(string StepId)
	{
		// Unknown ids count as not completed, so a step whose prerequisite prefab is absent never
		// fires.
		BaseTutorialStep step = m_tutorialSteps.Find(t => t.StepId == StepId);
		if (step == null)
		{
			return false;
		}
		
		return step.WasCompleted;
	}

	public static TutorialManager Instance 
	{
	    get
		{
			return m_instance;
		}
	}

	void Awake ()
	{
		if(m_instance != null) 
		{
			// A second manager, for example from a reloaded scene, destroys itself, so the first
			// instance and its step list are kept.
			DestroyObject(gameObject);
			return;
		}
 
		m_instance = this;
		m_filePath = Path.Combine(Application.persistentDataPath, "tutorialProgress.xml");
		DontDestroyOnLoad(gameObject);

		InstantiateTutorialSteps();

		// This must follow InstantiateTutorialSteps because flags are matched to existing steps by
		// id. Saved ids with no matching step are ignored.
		LoadCompletionState();
	}

	/// <summary>
	/// Instantiates tutorial steps from assigned prefabs.
	/// </summary>
	private void InstantiateTutorialSteps()
	{
		m_tutorialSteps = new List<BaseTutorialStep>();
		for(int i = 0; i < m_tutorialStepsPrefabs.Length; i++)
		{
			GameObject tutorialStepPrefab = m_tutorialStepsPrefabs[i];
			GameObject go = UnityEngine.Object.Instantiate(tutorialStepPrefab) as GameObject;
			BaseTutorialStep tutorialStep = go.GetComponent <BaseTutorialStep>();
			if(tutorialStep == null)
			{
				Debug.LogError("Not BaseTutorialStep prefab attached to tutorial step list.");
			}
			else
			{
				m_tutorialSteps.Add(tutorialStep);
			}
		}

	}

	private void LoadCompletionState()
	{
		TutorialProgressXML tutorialProgress = TutorialProgressXML.Load(m_filePath);
		foreach(TutorialStepXML tutorialProgressStep  in tutorialProgress.TutorialSteps)
		{
			TutorialStepXML s = tutorialProgressStep;
			BaseTutorialStep tutorialStep = m_tutorialSteps.Find(t => t.StepId == s.StepId);
			if(tutorialStep != null)
			{
				tutorialStep.WasCompleted = s.WasCompleted;
			}
		}

	}

	private void SaveCompletionState()
	{
		// The file is rebuilt from the in-memory steps, so ids present only in the old file are
		// dropped.
		TutorialProgressXML tutorialProgress = new TutorialProgressXML();
		foreach(BaseTutorialStep tutorialStep  in m_tutorialSteps)
		{
			tutorialProgress.TutorialSteps.Add(new TutorialStepXML{ WasCompleted = tutorialStep.WasCompleted, StepId = tutorialStep.StepId});
		}
		TutorialProgressXML.Save(tutorialProgress, m_filePath);
	}

	public bool IsTutorialFullyCompleted()
	{
		// This reads the saved file rather than the in-memory flags, so it reflects only the last
		// save. An empty step list counts as not completed.
		TutorialProgressXML tutorialProgress = TutorialProgressXML.Load(m_filePath);
		if (tutorialProgress.TutorialSteps.Count == 0)
		{
			return false;
		}
		foreach (TutorialStepXML tutorialStep in TutorialProgressXML.Load(m_filePath).TutorialSteps)
		{
			if (!tutorialStep.WasCompleted)
			{
				return false;
			}
		}
		return true;
	}

	public void ResetTutorial()
	{
		bool reset = true;
		foreach( BaseTutorialStep ts in m_tutorialSteps )
		{
			// Example: with three steps and one incomplete, reset ends false and no flag changes,
			// but the file is still rewritten below.
			reset = reset && ts.WasCompleted;
		}

		// Only reset when tutorial has been fully completed
		if ( reset )
		{
			foreach(BaseTutorialStep tutorialStep  in m_tutorialSteps)
			{
				tutorialStep.WasCompleted = false;			
			}
		}

		SaveCompletionState();
	}
	
	public void CheckForTutorialStep()
	{	
		bool tutorial_shown = false;

		for(int i = 0; i < m_tutorialSteps.Count; i++)
		{
			BaseTutorialStep tutorialStep = m_tutorialSteps[i];	

			// Array order is the priority order. The loop stops at the first eligible step, so at
			// most one step is applied per call.
			if(Options.Instance.IsTutorialEnabled && tutorialStep.ConditionsMet())
			{
				// OnStepCompleted removes this subscription when the step reports completion.
				tutorialStep.OnStepCompleted += OnStepCompleted;
				tutorialStep.Apply();
				tutorial_shown = true;
				break;
			}
		}
		
		// Runs only on calls where no step fired. It sets experience to the threshold of the first
		// entry in the level table.
		if( !tutorial_shown && IsTutorialFullyCompleted() && Player.Instance.GetPlayerLevel() < 2 )
		{
			Player.Instance.Experience = GlobalSettings.Instance.GetPlayerLevels()[0].ExperienceTreshold;
			Player.Instance.Save ();
		}
	}

	private void OnStepCompleted(object sender)
	{
		( sender as BaseTutorialStep ).OnStepCompleted -= OnStepCompleted;
		SaveCompletionState();
	}

	/// <summary>
	/// Returns the animal_upgrade step's flag, which is the prerequisite that
	/// TournamentTutorialStep checks.
	/// </summary>
	public bool WasRigidTutorialFinished( )
	{
		return WasStepCompleted ("animal_upgrade");
	}

}
