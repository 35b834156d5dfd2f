/*
 * Runs a chosen animal model across the scene at an editable speed and tunes how move speed maps
 * to run-animation speed for each animal. Each animal's six tuning values live in m_animalParams,
 * which Start seeds and then overwrites from a text file in the persistent data path. The public
 * fields mirror the current animal's values. Each frame builds a three-key curve from them and
 * evaluates it at m_currentSpeed. Changing m_animal in the inspector stores the edited fields
 * back, swaps the model and loads the new animal's values. Save, from the button or F5, writes
 * every animal to the file.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;


public class SpeedTweak : MonoBehaviour
{
	/// <summary>
	/// Each member maps through GetAnimalName to the key used for the dictionary, the factory and
	/// the texture path.
	/// </summary>
	public enum Animal
	{
		bird,
		boar,
		elephant,
		gorilla,
		lizard,
		panda,
		raccoon,
		rhino,
		squirrel,
		tiger
	}
	
	/// <summary>
	/// Tuning for one animal: three (move speed, animation speed) points for min, med and max. The
	/// defaults match the outer class's public fields.
	/// </summary>
	class AnimalParams
	{
		public AnimalParams() {}
		public AnimalParams(float minMoveSpeed,
		                    float minAnimSpeed,
		                    float medMoveSpeed,
		                    float medAnimSpeed,
		                    float maxMoveSpeed,
		                    float maxAnimSpeed)
		{
			m_minMoveSpeed = minMoveSpeed;
			m_minAnimSpeed = minAnimSpeed;
			m_medMoveSpeed = medMoveSpeed;
			m_medAnimSpeed = medAnimSpeed;
			m_maxMoveSpeed = maxMoveSpeed;
			m_maxAnimSpeed = maxAnimSpeed;
		}
		
		public float m_minMoveSpeed = 1.0f;
		public float m_minAnimSpeed = 1.0f;
		public float m_medMoveSpeed = 8.0f;
		public float m_medAnimSpeed = 4.0f;
		public float m_maxMoveSpeed = 10.0f;
		public float m_maxAnimSpeed = 5.0f;
	};

	/// <summary>
	/// SetCam keeps only one camera active. Keys 1, 2 and 3 pick indices 1, 0 and 2.
	/// </summary>
	public Camera[] m_cameras;
	/// <summary>
	/// Seconds left before the save confirmation hides. Zero or less means no countdown is running.
	/// </summary>
	float m_saveLabelVisibleTime = 0;
	public UILabel m_saveLabel;

	string SettingsFile;
	public ButtonBehavior m_saveButton;
	/// <summary>
	/// The animal whose values the public fields hold now. Update compares it with m_animal to spot
	/// an inspector change.
	/// </summary>
	Animal m_currentAnimal;
	public Animal m_animal;
	
	public float m_currentSpeed = 1.0f;
	public float m_minMoveSpeed = 1.0f;
	public float m_minAnimSpeed = 1.0f;
	public float m_medMoveSpeed = 8.0f;
	public float m_medAnimSpeed = 4.0f;
	public float m_maxMoveSpeed = 10.0f;
	public float m_maxAnimSpeed = 5.0f;

	/// <summary>
	/// Keyed by the names GetAnimalName returns. Load indexes it by the first word of each file
	/// line, so a line whose first word is not one of those keys makes the indexer throw.
	/// </summary>
	IDictionary<string, AnimalParams> m_animalParams = new Dictionary<string, AnimalParams>();
	
	AnimalView m_animalView;
	
	void Awake()
	{
		// Set in Awake, so the path is ready before Start calls Load.
		SettingsFile = Application.persistentDataPath + "/animal_speed.txt";
	}
	
	// Use this for initialization
	void Start ()
	{
		SetCam(2);

		Debug.Log ("Settings File: " + SettingsFile);
		m_saveButton.Clicked += SaveButtonClicked;

		// Seeded before Load, so every key exists when the file overwrites values. Only boar has
		// its own defaults here.
		m_animalParams.Add("bird", new AnimalParams(1.0f, 1.0f, 8.0f, 4.0f, 10.0f, 5.0f));
		m_animalParams.Add("boar", new AnimalParams(2.2f, 0.9f, 8.0f, 1.15f, 10.0f, 1.3f));
		m_animalParams.Add("elephant", new AnimalParams(1.0f, 1.0f, 8.0f, 4.0f, 10.0f, 5.0f));
		m_animalParams.Add("gorilla", new AnimalParams(1.0f, 1.0f, 8.0f, 4.0f, 10.0f, 5.0f));
		m_animalParams.Add("lizard", new AnimalParams(1.0f, 1.0f, 8.0f, 4.0f, 10.0f, 5.0f));
		m_animalParams.Add("panda", new AnimalParams(1.0f, 1.0f, 8.0f, 4.0f, 10.0f, 5.0f));
		m_animalParams.Add("raccoon", new AnimalParams(1.0f, 1.0f, 8.0f, 4.0f, 10.0f, 5.0f));
		m_animalParams.Add("rhino", new AnimalParams(1.0f, 1.0f, 8.0f, 4.0f, 10.0f, 5.0f));
		m_animalParams.Add("squirrel", new AnimalParams(1.0f, 1.0f, 8.0f, 4.0f, 10.0f, 5.0f));
		m_animalParams.Add("tiger", new AnimalParams(1.0f, 1.0f, 8.0f, 4.0f, 10.0f, 5.0f));
		// Set before Load, because Load copies this animal's values into the public fields.
		m_currentAnimal = m_animal;
		Load();

		// ChangeAnimal first writes the fields back to m_currentAnimal, which already equals
		// m_animal here, so the values just loaded survive before the view is created.
		ChangeAnimal();
	}
	
	void SaveButtonClicked (object sender)
	{
		Save();
	}
	
	// Update is called once per frame
	void Update()
	{
		// Counts the save label down and hides it when the time runs out.
		if (m_saveLabelVisibleTime > 0.0)
		{
			m_saveLabelVisibleTime -= Time.deltaTime;
			if (m_saveLabelVisibleTime <= 0)
			{
				m_saveLabel.gameObject.SetActive(false);
			}
		}

		if (Input.GetKeyDown(KeyCode.F5))
		{
			Save();
		}
		if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			SetCam(1);
		}
		if (Input.GetKeyDown(KeyCode.Alpha2))
		{
			SetCam(0);
		}
		if (Input.GetKeyDown(KeyCode.Alpha3))
		{
			SetCam(2);
		}
		
		
		
		// Rebuilt every frame, so inspector edits to the six values take effect at once. Clamped
		// wrap modes hold the end values outside the keys. With bird defaults, speed 0.5 gives 1
		// and speed 12 gives 5.
		AnimationCurve moveAnimCurve = new AnimationCurve();
		moveAnimCurve.AddKey(m_minMoveSpeed, m_minAnimSpeed);
		moveAnimCurve.AddKey(m_medMoveSpeed, m_medAnimSpeed);
		moveAnimCurve.AddKey(m_maxMoveSpeed, m_maxAnimSpeed);
		moveAnimCurve.preWrapMode = WrapMode.ClampForever;
		moveAnimCurve.postWrapMode = WrapMode.ClampForever;
		
		if (m_currentAnimal != m_animal)
		{
			ChangeAnimal();
		}
		
		// Moves along x at m_currentSpeed units per second and jumps back to 0 past 500. At speed
		// 10, one lap takes 50 seconds.
		Vector3 position = transform.position;
		position.x += m_currentSpeed * Time.deltaTime;
		if (position.x > 500)
		{
			position.x = 0.0f;
		}
		transform.position = position;
		
		m_animalView.PlayAnimation(AnimalViewLite.AnimalAnimationType.Run, false);
		// The run animation's rate follows the curve at the current speed.
		m_animalView.SetRunAnimationSpeed(moveAnimCurve.Evaluate(m_currentSpeed));
	}

	/// <summary>
	/// Returns the shared key for the dictionary, the factory and the texture path, or null for a
	/// value outside the enum.
	/// </summary>
	string GetAnimalName(Animal animal)
	{
		switch (animal)
		{
		case Animal.bird:     return "bird";
		case Animal.boar:     return "boar";
		case Animal.elephant: return "elephant";
		case Animal.gorilla:  return "gorilla";
		case Animal.lizard:   return "lizard";
		case Animal.panda:    return "panda";
		case Animal.raccoon:  return "raccoon";
		case Animal.rhino:    return "rhino";
		case Animal.squirrel: return "squirrel";
		case Animal.tiger:    return "tiger";

		default: return null;
		}
	}
	
	void ChangeAnimal()
	{
		// Stores edits for the animal being left before the fields are overwritten below.
		SaveStateToCurrentAnimal();
		
		m_currentAnimal = m_animal;
		if (m_animalView != null)
		{
			GameObject.DestroyObject(m_animalView);
			GameObject.DestroyObject(m_animalView.gameObject);
		}

		string animalName = GetAnimalName(m_animal);
		
		// The view is created by name and parented to this object at its origin with no rotation,
		// so it follows the movement in Update.
		m_animalView = AnimalFactory.Instance.Create(animalName);
		m_animalView.transform.parent        = this.transform;
		m_animalView.transform.localPosition = Vector3.zero;
		m_animalView.transform.localRotation = Quaternion.identity;
		
		// Loaded from Resources under AnimalTextures plus the animal name. The result is null if
		// no Texture2D exists there.
		Texture2D texture = Resources.Load("AnimalTextures/" + animalName) as Texture2D;
		m_animalView.SetTexture(texture);
		
		m_minMoveSpeed = m_animalParams[animalName].m_minMoveSpeed;
		m_minAnimSpeed = m_animalParams[animalName].m_minAnimSpeed;
		m_medMoveSpeed = m_animalParams[animalName].m_medMoveSpeed;
		m_medAnimSpeed = m_animalParams[animalName].m_medAnimSpeed;
		m_maxMoveSpeed = m_animalParams[animalName].m_maxMoveSpeed;
		m_maxAnimSpeed = m_animalParams[animalName].m_maxAnimSpeed;
	}
	
	void Save()
	{
		// Pushes the current field values into the dictionary so that edits not yet stored are
		// written too.
		SaveStateToCurrentAnimal();
		
		string text = string.Empty;
		foreach (KeyValuePair<string, AnimalParams> entry in m_animalParams)
		{
			// Writes one line per animal: the name, then the six values in min, med and max order,
			// separated by spaces. This is the layout Load expects, for example "boar 2.2 0.9 8
			// 1.15 10 1.3".
			text += string.Format("{0} {1} {2} {3} {4} {5} {6}", entry.Key, 
			                      entry.Value.m_minMoveSpeed,
			                      entry.Value.m_minAnimSpeed,
			                      entry.Value.m_medMoveSpeed,
			                      entry.Value.m_medAnimSpeed,
			                      entry.Value.m_maxMoveSpeed,
			                      entry.Value.m_maxAnimSpeed) + "\n";
		}
		
		File.WriteAllText(SettingsFile, text);

		m_saveLabel.gameObject.SetActive(true);
		// Shows the confirmation for two seconds; Update hides it.
		m_saveLabelVisibleTime = 2.0f;
	}

	void Load()
	{
		// With no file, the seeded defaults stay in place.
		if (!File.Exists(SettingsFile))
		{
			return;
		}
		
		string text = File.ReadAllText(SettingsFile);
		StringReader reader = new StringReader(text);

		while (true)
		{
			string line = reader.ReadLine();
			if (line == null)
			{
				break;
			}

			line = line.Trim();
			// Splits on single spaces. Lines without exactly seven parts are skipped, blank lines
			// included.
			string[] parts = line.Split(' ');
			if (parts.Length != 7)
			{
				continue;
			}
			
			m_animalParams[parts[0]].m_minMoveSpeed = float.Parse(parts[1]);
			m_animalParams[parts[0]].m_minAnimSpeed = float.Parse(parts[2]);
			m_animalParams[parts[0]].m_medMoveSpeed = float.Parse(parts[3]);
			m_animalParams[parts[0]].m_medAnimSpeed = float.Parse(parts[4]);
			m_animalParams[parts[0]].m_maxMoveSpeed = float.Parse(parts[5]);
			m_animalParams[parts[0]].m_maxAnimSpeed = float.Parse(parts[6]);
		}
		
		// Copies the current animal's loaded values into the public fields.
		string animalName = GetAnimalName(m_currentAnimal);
		m_minMoveSpeed = m_animalParams[animalName].m_minMoveSpeed;
		m_minAnimSpeed = m_animalParams[animalName].m_minAnimSpeed;
		m_medMoveSpeed = m_animalParams[animalName].m_medMoveSpeed;
		m_medAnimSpeed = m_animalParams[animalName].m_medAnimSpeed;
		m_maxMoveSpeed = m_animalParams[animalName].m_maxMoveSpeed;
		m_maxAnimSpeed = m_animalParams[animalName].m_maxAnimSpeed;
	}
	
	void SaveStateToCurrentAnimal()
	{
		string animalName = GetAnimalName(m_currentAnimal);
		m_animalParams[animalName].m_minMoveSpeed = m_minMoveSpeed;
		m_animalParams[animalName].m_minAnimSpeed = m_minAnimSpeed;
		m_animalParams[animalName].m_medMoveSpeed = m_medMoveSpeed;
		m_animalParams[animalName].m_medAnimSpeed = m_medAnimSpeed;
		m_animalParams[animalName].m_maxMoveSpeed = m_maxMoveSpeed;
		m_animalParams[animalName].m_maxAnimSpeed = m_maxAnimSpeed;
	}
	
	void SetCam(int camIndex)
	{
		// Activates only camIndex. An index outside the array deactivates every camera.
		for (int i = 0; i < m_cameras.Length; ++i)
		{
			if (i == camIndex)
			{
				m_cameras[i].gameObject.SetActive(true);
			}
			else
			{
				m_cameras[i].gameObject.SetActive(false);
			}
		}
	}

	static public int GetAnimalRatio(float vParam, float aParam)
	{
		return 0;
	}
}
