/*
 * Runs a race simulation batch from balance data when the calculate button is clicked, and reports
 * to an on-screen log. Each run clears the log, reloads the balance XML from Resources and shows
 * the DNA engine parameters. It then turns every configured obstacle into a simulator obstacle,
 * with hit and nice penalties looked up from its player accuracy, and passes everything to
 * RaceSimulator.SimulationBatch. A failed load or simulation ends the run with a log message. Only
 * the bound-search error gets its own text.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimulationBatchScene : MonoBehaviour
{
	private BalanceData m_balanceData;
	public ButtonBehavior m_calcButton;
	public BalanceToolLog m_log;
	public EngineParametersInfoControl m_dnaEngineParamsInfoControl;

	private void Awake()
	{
		// Subscribed in Awake, so the handler is in place before any click can arrive.
		m_calcButton.Clicked += HandleCalcButtonClicked;
		
	}

	void HandleCalcButtonClicked (object sender)
	{
		RecalculateTimeOnFinish();
	}

	void RecalculateTimeOnFinish ()
	{
		m_log.Clear();
		Reset();
		// The balance data is reloaded on every click, so edits to the XML asset are picked up by
		// the next run.
		if (!ReloadBalanceData())
		{
			m_log.AddLog("Nie mozna zaladowac pliku xml");
			return;
		}

		FillGuiWithBalanceData();


		// The bonus picked for the steering start time supplies the start speed, end speed and
		// distance passed to the batch.
		BalanceData.StartRaceBonus raceParams = m_balanceData.GetStartRaceBonus(m_balanceData.SimulationSteer.StartTime);

		List<RaceSimulator.Obstacle> obstacles = new List<RaceSimulator.Obstacle>();
		foreach (var obstacle in m_balanceData.Obstacles)
		{
			// The same accuracy is looked up twice: false gives the hit penalty and true gives the
			// nice penalty.
			float hitPenalty = m_balanceData.ObstacleSettingsData.GetPenalty(false, obstacle.PlayerAccuracy);
			float nicePenalty = m_balanceData.ObstacleSettingsData.GetPenalty(true, obstacle.PlayerAccuracy);
			var engineObstacle = new RaceSimulator.Obstacle(obstacle.Location, hitPenalty, nicePenalty);
			obstacles.Add(engineObstacle);
		}

		var batch = new RaceSimulator.SimulationBatch(
			m_balanceData.SimulationDna.GetAsEngineParameters(),
			m_balanceData.SimulationLimitsMin.GetAsEngineParameters(),
			m_balanceData.SimulationLimitsMax.GetAsEngineParameters(),
			obstacles,
			m_balanceData.SimulationSteer.BoostLocation,
			raceParams.StartSpeed,
			raceParams.EndSpeed,
			raceParams.Distance,
			m_balanceData.SimulationSettings.WorstTime,
			m_balanceData.SimulationSettings.TimeDecrement,
			m_balanceData.SimulationSettings.NumberOfDecrements,
			m_balanceData.TrackLength
		);


		RaceSimulator.SimulationBatch.Error error = batch.Simulate();
		if (error != RaceSimulator.SimulationBatch.Error.Success)
		{
			switch(error)
			{
			case RaceSimulator.SimulationBatch.Error.CannotFindBounds:
				// Reports the time window that was searched, from worst time minus all decrements
				// up to worst time. For example, worst time 60 with 20 decrements of 0.5 gives
				// (50, 60).
				m_log.AddLog("Nie mozna ustalic granic dla przedzialu czasu (" 
				             + (m_balanceData.SimulationSettings.WorstTime - m_balanceData.SimulationSettings.NumberOfDecrements*m_balanceData.SimulationSettings.TimeDecrement) + ", " 
				             + m_balanceData.SimulationSettings.WorstTime + ")");
				break;
			default:
				// Any other error ends the run without a log entry.
				break;
			}
			return;
		}

		m_log.AddLog("Pomyslnie zakonczono symulacje");
	}

	private void FillGuiWithBalanceData()
	{
		m_dnaEngineParamsInfoControl.SetData("DNA", m_balanceData.SimulationDna.GetAsEngineParameters());
	}

	private void Start()
	{
	}

	private void Reset()
	{
	}

	private float Simulate(BAnimalType animalType, MathAnimalEngine engine, List<Vector2> graphDataSpeed = null, List<Vector2> graphDataDistance = null)
	{
		return 10.0f;
	}

	private void RefreshEngines()
	{
	}

	private bool ReloadBalanceData()
	{
		// The data counts as loaded only when BalanceData.Load returns a non-null object.
		m_balanceData = BalanceData.Load(((TextAsset)Resources.Load("BalanceTool/Balance", typeof(TextAsset))).text);
		return m_balanceData != null;
	}
}
