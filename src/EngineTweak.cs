/*
 * Drives a balancing test bench that reloads the balance XML from Resources on each button press.
 * It either plays a live race between two MathAnimalEngine instances or runs the RaceSimulator
 * offline for both racers and plots the results. In a live race, FixedUpdate advances both engines
 * and logs the player's state. Update moves each racer's transform by its engine's current speed,
 * applies obstacle slowdowns through BObstaclesManager's cursors and triggers boosts by track
 * position. Player1 maps to the blue labels and the Player transform, Player2 to the red labels
 * and Opponent. Start must have run before either button is used.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class EngineTweak : MonoBehaviour {
	
	/// <summary>
	/// Racers start this many units behind z = 0, and the same distance is passed to
	/// StartWithBonus.
	/// </summary>
	private static readonly float RubberPullDistance = 2;
	/// <summary>
	/// Pixel size of each of the three graph textures.
	/// </summary>
	private static readonly int GraphWidth = 384;
	private static readonly int GraphHeight = 256;
	
	public string m_RedPlayerEngine;
	public string m_BluePlayerEngine;
	
	public ButtonBehavior m_startButton;
	public ButtonBehavior m_calcButton;
	
	public UILabel m_redTimeValueLabel;
	public UILabel m_blueTimeValueLabel;
	public UILabel m_redRealTimeValueLabel;
	public UILabel m_blueRealTimeValueLabel;
	
	public UITexture m_speedGraphTexture;
	public UITexture m_distanceGraphTexture;
	public UITexture m_diffGraphTexture;
	
	public EngineParametersInfoControl m_redParamsControl;
	public EngineParametersInfoControl m_blueParamsControl;
	
	private Transform m_playerTransform;
	private Transform m_opponentTransform;
	private BObstaclesManager m_obstaclesManager;
	
	private MathAnimalEngine m_playerEngine;
	private MathAnimalEngine m_opponentEngine;
	
	private bool m_isRaceStarted = false;
	private float m_raceTime;
	
	private BalanceData m_balanceData;

	private BalanceData.Obstacle m_nextPlayerObstacle;
	private BalanceData.Obstacle m_nextOpponentObstacle;
	
	private Graph m_speedGraph;
	private Graph m_distanceGraph;
	private Graph m_diffGraph;
	
	void Awake()
	{
		// Logs are created before any race so StartRace and FixedUpdate can write to them, and the
		// button handlers are hooked up once here.
		RaceLogHolder.m_playerLog = new RaceLog();
		RaceLogHolder.m_opponentLog = new RaceLog();
		
		m_startButton.Clicked += HandleStartButtonClicked;
		m_calcButton.Clicked += HandleCalcButtonClicked;
	}
	
	private void HandleStartButtonClicked(object sender)
	{
		StartRace();
	}
	
	private void HandleCalcButtonClicked(object sender)
	{
		RecalculateTimeOnFinish();
	}
	
	/// <summary>
	/// Runs the offline simulation once per racer with shared track data, then redraws all three
	/// graphs. Obstacles are converted using the player's accuracy, with both the normal and the
	/// boost penalty precomputed for the simulator.
	/// </summary>
	private void RecalculateTimeOnFinish()
	{
		Reset();
		ReloadBalanceData();

		// The start bonus comes from the top-level Steer element's start time and is shared by
		// both runs.
		BalanceData.StartRaceBonus startRaceBonus = m_balanceData.GetStartRaceBonus(m_balanceData.SimulationSteer.StartTime);

		List<RaceSimulator.Obstacle> obstacles = new List<RaceSimulator.Obstacle>();
		foreach (BalanceData.Obstacle obstacle in m_balanceData.Obstacles)
		{
			float startPenalty = m_balanceData.ObstacleSettingsData.GetPenalty(false, obstacle.PlayerAccuracy);
			float boostPenalty = m_balanceData.ObstacleSettingsData.GetPenalty(true, obstacle.PlayerAccuracy);
			RaceSimulator.Obstacle simObstacle = new RaceSimulator.Obstacle(obstacle.Location, startPenalty, boostPenalty);
			obstacles.Add(simObstacle);
		}

		List<Vector2> speedGraphData1 = new List<Vector2>();
		List<Vector2> speedGraphData2 = new List<Vector2>();
		List<Vector2> distanceGraphData1 = new List<Vector2>();
		List<Vector2> distanceGraphData2 = new List<Vector2>();
		List<Vector2> distanceDiffGraphData = new List<Vector2>();

		RaceSimulator.RaceSimulatorData data = new RaceSimulator.RaceSimulatorData();
		data.TrackLength = m_balanceData.TrackLength;
		data.Obstacles = obstacles;
		data.BoostLocation = m_balanceData.SimulationSteer.BoostLocation;
		data.RubberStartSpeed = startRaceBonus.StartSpeed;
		data.RubberEndSpeed = startRaceBonus.EndSpeed;
		data.RubberDistance = startRaceBonus.Distance;
		data.TimeLimit = 200;

		data.EngineParameters = m_balanceData.Player1.EngineParameters.GetAsEngineParameters();
		// Overwrites the BoostLocation set above with Player1's own value; Player2's value
		// replaces it before the second run.
		data.BoostLocation = m_balanceData.Player1.Steer.BoostLocation;
		
		List<SimulationTimeSample> samples = new List<SimulationTimeSample>();
		float time = 0;
		// The simulator reports through time and samples, and the value left in time is shown in
		// the blue label for Player1.
		RaceSimulator.Simulator.GetTimeOnFinish(data, ref time, samples);
		m_blueTimeValueLabel.text = time.ToString("0.0000");
		
		SimulationSamplesToGraphData(samples, out speedGraphData1, out distanceGraphData1);
		
		data.EngineParameters = m_balanceData.Player2.EngineParameters.GetAsEngineParameters();
		data.BoostLocation = m_balanceData.Player2.Steer.BoostLocation;

		// The sample list and time are reused, so both are reset before the Player2 run; Player1's
		// graph data has already been copied out.
		samples.Clear();
		time = 0;
		RaceSimulator.Simulator.GetTimeOnFinish(data, ref time, samples);
		m_redTimeValueLabel.text = time.ToString("0.0000");
		
		SimulationSamplesToGraphData(samples, out speedGraphData2, out distanceGraphData2);
		
		// Clearing first keeps the previous run's curves from showing under the new ones.
		m_speedGraph.Clear();
		m_distanceGraph.Clear();
		m_diffGraph.Clear();
		
		m_speedGraph.DrawGraph(speedGraphData1, Color.blue);
		m_speedGraph.DrawGraph(speedGraphData2, Color.red);
		m_distanceGraph.DrawGraph(distanceGraphData1, Color.blue);
		m_distanceGraph.DrawGraph(distanceGraphData2, Color.red);
		
		// Pairs samples by index and plots the absolute distance gap at Player1's time. It stops
		// at the shorter series, so 120 and 150 samples give 120 points.
		for (int i = 0; i < Mathf.Min(distanceGraphData1.Count, distanceGraphData2.Count); i++)
		{
			distanceDiffGraphData.Add(new Vector2(distanceGraphData1[i].x, Mathf.Abs(distanceGraphData1[i].y - distanceGraphData2[i].y)));
		}
		
		m_diffGraph.DrawGraph(distanceDiffGraphData, Color.green);
		
		// Graph.Texture returns the same Texture2D every time, so later redraws show through the
		// assigned texture.
		m_speedGraphTexture.mainTexture = m_speedGraph.Texture;
		m_distanceGraphTexture.mainTexture = m_distanceGraph.Texture;
		m_diffGraphTexture.mainTexture = m_diffGraph.Texture;
	}

	// Use this for initialization
	void Start () {
		m_playerTransform = GameObject.Find("Player").transform;
		m_opponentTransform = GameObject.Find("Opponent").transform;
		m_obstaclesManager = GameObject.Find("ObstaclesManager").GetComponent<BObstaclesManager>();
		
		// All three graphs span 16 on x, which is race time; y spans 70 for speed and 200 for
		// distance.
		m_speedGraph = new Graph(GraphWidth, GraphHeight, 16, 70);
		m_distanceGraph = new Graph(GraphWidth, GraphHeight, 16, 200);
		m_diffGraph = new Graph(GraphWidth, GraphHeight, 16, 200);
	}
	
	private void Reset()
	{
		// Moves both racers back to z = -RubberPullDistance, keeping their lanes, zeroes the live
		// timer and stops the race, so Update and FixedUpdate idle until StartRace sets the flag
		// again. Clearing logSaved lets the next finish write the player log again.
		logSaved = false;
		
		m_playerTransform.position = new Vector3(m_playerTransform.position.x, .0f ,-RubberPullDistance);
		m_opponentTransform.position = new Vector3(m_opponentTransform.position.x, .0f ,-RubberPullDistance);
		
		m_blueRealTimeValueLabel.text = "0.00";
		m_redRealTimeValueLabel.text = "0.00";
		
		m_raceTime = 0;
		m_isRaceStarted = false;
	}
	
	/// <summary>
	/// Fires when the racer's z has passed the next obstacle's Location scaled by TrackLength:
	/// Location 0.25 on a track 200 long triggers once z exceeds 50. Current speed times the
	/// accuracy penalty becomes the target speed, set smoothly with 0.3. The ref parameter advances
	/// the caller's field; null means none remain and the check is skipped. At most one obstacle is
	/// consumed per call, so obstacles passed in one frame are handled over the following frames.
	/// </summary>
	private bool CheckObstacleCollision(MathAnimalEngine engine, float distance, ref BalanceData.Obstacle nextObstacle, BAnimalType animalType)
	{
		if (nextObstacle != null && distance > nextObstacle.Location*m_balanceData.TrackLength)
		{
			float speed = engine.GetCurrentSpeed(true);
			float penalty = m_balanceData.ObstacleSettingsData.GetPenalty(engine.IsBoostActive, (animalType == BAnimalType.Player ? nextObstacle.PlayerAccuracy : nextObstacle.OpponentAccuracy));
			
			
			engine.SetCurrentSpeedSmoothly(speed*penalty, 0.3f);
			
			// pobieramy nastepna przeszkode
			nextObstacle = m_obstaclesManager.GetNextObstacle(animalType);
			
			return true;
		}
		return false;
	}
	
	private void UpdateAnimal(MathAnimalEngine engine, Transform animalTransform, ref BalanceData.Obstacle nextObstacle, BAnimalType animalType)
	{
		float deltaTime = Time.deltaTime;

		// Boost point as a fraction of the track for this racer.
		float boostLocation = (animalType == BAnimalType.Player ? m_balanceData.Player1.Steer.BoostLocation : m_balanceData.Player2.Steer.BoostLocation);
		
		// The collision test uses the position from before this frame's move.
		if (CheckObstacleCollision(engine, animalTransform.position.z, ref nextObstacle, animalType))
		{
			// kolizja, stracic czas
			engine.StopBoost();
		}
		
		// With BoostLocation 0.5 and TrackLength 100 this holds from z = 50 on, so UseBoost is
		// called on every frame past that point, including a frame in which a collision just
		// stopped the boost.
		if (animalTransform.position.z >= boostLocation*m_balanceData.TrackLength)
		{
			engine.UseBoost();
		}
		
		if (animalTransform.position.z < m_balanceData.TrackLength) 
		{
			Vector3 pos = animalTransform.position;
			
			// Clamped so the racer stops exactly on TrackLength, and the next frame then takes the
			// else branch.
			pos.z = Mathf.Min(m_balanceData.TrackLength, pos.z + engine.GetCurrentSpeed(false)*deltaTime);
			if (animalType == BAnimalType.Player)
			{
				debug_distance = pos.z;
			}
			
			animalTransform.position = pos;
			
			// The label only updates while the racer moves, so it keeps the race time of the frame
			// that reached the finish.
			if (animalType == BAnimalType.Player)
				m_blueRealTimeValueLabel.text = m_raceTime.ToString("0.00");
			else 
				m_redRealTimeValueLabel.text = m_raceTime.ToString("0.00");
		}
		else if (animalType == BAnimalType.Player && !logSaved)
		{
			// Only the player's log is saved, and only once per race because of logSaved.
			logSaved = true;
			RaceLogHolder.m_playerLog.SaveToFile("./RaceLogPlayerSim.txt");
		}
	}
	
	private float debug_raceTime;
	private float debug_distance;
	private bool logSaved;
	
	private void FixedUpdate()
	{
		// Inside FixedUpdate, Time.deltaTime returns the fixed step, so engines advance at a fixed
		// rate while Update moves transforms per rendered frame.
		if (!m_isRaceStarted)
			return;
		
		// The entry is written before the engines advance, so it holds the state at the start of
		// the step together with the last distance Update stored.
		RaceLogHolder.m_playerLog.SetRaceLog(
			debug_raceTime,
		    m_playerEngine.CurvePosition,
			m_playerEngine.GetCurrentSpeed(false),
		    debug_distance,
			m_playerEngine.IsBoostActive,
			(int)BAnimalType.Player);
		
		m_playerEngine.UpdateEngine(Time.deltaTime);
		m_opponentEngine.UpdateEngine(Time.deltaTime);
		
		debug_raceTime += Time.deltaTime;
	}
	
	// Update is called once per frame
	void Update () 
	{
		float deltaTime = Time.deltaTime;
		
		if (!m_isRaceStarted)
			return;
		
		m_raceTime += deltaTime;

		// Player first, then opponent; each passes its own obstacle field by ref so the cursor
		// advance is kept.
		UpdateAnimal(m_playerEngine, m_playerTransform, ref m_nextPlayerObstacle, BAnimalType.Player);
		UpdateAnimal(m_opponentEngine, m_opponentTransform, ref m_nextOpponentObstacle, BAnimalType.Opponent);
	}
	
	
	private void RefreshEngines()
	{
		// New engines are built from the freshly loaded data on every reload, so the boost
		// handlers are attached to each new instance.
		m_playerEngine = new MathAnimalEngine(m_balanceData.Player1.EngineParameters.GetAsEngineParameters());
		m_playerEngine.BoostStarted += HandleBoostStarted;
		m_playerEngine.BoostFinished += HandleBoostFinished;
		
		m_opponentEngine = new MathAnimalEngine(m_balanceData.Player2.EngineParameters.GetAsEngineParameters());
		m_opponentEngine.BoostStarted += HandleBoostStarted;
		m_opponentEngine.BoostFinished += HandleBoostFinished;
	}
	
	private void HandleBoostFinished (object sender)
	{
		// Restores the racer's base colour: blue for the player engine, red for any other sender.
		if (sender == m_playerEngine)
			m_playerTransform.GetComponent<Renderer>().material.color = Color.blue;
		else
			m_opponentTransform.GetComponent<Renderer>().material.color = Color.red;
	}

	void HandleBoostStarted (object sender)
	{
		if (sender == m_playerEngine)
			m_playerTransform.GetComponent<Renderer>().material.color = Color.green;
		else
			m_opponentTransform.GetComponent<Renderer>().material.color = Color.green;
	}
	
	private void RefreshObstacles()
	{
		m_obstaclesManager.SetObstacles(m_balanceData.Obstacles);
	}
	
	private void StartRace()
	{
		// Order matters: ReloadBalanceData creates new engines and rewinds the obstacle cursors,
		// visuals are rebuilt, and each racer takes its first obstacle before the engines start
		// and the race flag is set.
		Reset();
		ReloadBalanceData();
		
		m_obstaclesManager.CreateObstacles();
		
		m_nextPlayerObstacle = m_obstaclesManager.GetNextPlayerObstacle();
		m_nextOpponentObstacle = m_obstaclesManager.GetNextOpponentObstacle();
		
		// Each racer's bonus is picked by its own Steer start time. If no range matches,
		// GetStartRaceBonus returns null and reading StartSpeed throws before the race flag is
		// set.
		BalanceData.StartRaceBonus startRaceBonus = m_balanceData.GetStartRaceBonus(m_balanceData.Player1.Steer.StartTime);
		m_playerEngine.StartWithBonus(startRaceBonus.StartSpeed, startRaceBonus.EndSpeed, startRaceBonus.Distance, RubberPullDistance);
		RaceLogHolder.m_playerLog.SetStartParameters(startRaceBonus.StartSpeed, startRaceBonus.EndSpeed, startRaceBonus.Distance);
		RaceLogHolder.m_playerLog.SetEngineParameters(m_playerEngine.m_engineParameters);
		
		startRaceBonus = m_balanceData.GetStartRaceBonus(m_balanceData.Player2.Steer.StartTime);
		m_opponentEngine.StartWithBonus(startRaceBonus.StartSpeed, startRaceBonus.EndSpeed, startRaceBonus.Distance, RubberPullDistance);
		
		m_isRaceStarted = true;
	}
	
	private void ReloadBalanceData() {
		// Rereads the asset on every call, then rebuilds the engines and the obstacle list from
		// it.
		m_balanceData = BalanceData.Load(Resources.Load<TextAsset>("BalanceTool/Balance").text);
		
		RefreshEngines();
		RefreshObstacles();
	}
	
	private void SimulationSamplesToGraphData(List<SimulationTimeSample> samples, out List<Vector2> speedGraphData,
	                                          out List<Vector2> distanceGraphData)
	{
		// x is RaceTime for both outputs; y is Speed for one and Distance for the other.
		speedGraphData = new List<Vector2>();
		distanceGraphData = new List<Vector2>();
		foreach (var sample in samples)
		{
			speedGraphData.Add(new Vector2(sample.RaceTime, sample.Speed));
			distanceGraphData.Add(new Vector2(sample.RaceTime, sample.Distance));
		}
	}
	
	private bool ParseEngineParameters(string text, out EngineParameters ep)
	{
		ep = new EngineParameters();
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		
		string[] values = text.Split('\t');
		
		if (values == null || values.Length != 5)
			return false;
		
		float[] intValues = new float[5];
		for (int i = 0; i < 5; i++)
		{
			if (!float.TryParse(values[i].Trim(), out intValues[i]))
				return false;
		}
		
		ep = new EngineParameters();
		ep.AParam 			= intValues[0];
		ep.VParam 			= intValues[1];
		ep.BoostTime		= intValues[2];
		ep.BoostAccBonus	= intValues[3];
		ep.BoostSpeedBonus	= intValues[4];
		
		return true;
	}
}
