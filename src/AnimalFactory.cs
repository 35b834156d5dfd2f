/*
 * A scene-persistent singleton that builds animal views. It instantiates a view prefab, finds a
 * model prefab by animal type (falling back to a default), and initializes the view with a fresh
 * copy of that model. It also resolves textures through AnimalTextureFactory. Icons come either
 * from two sprite atlases or from Resources.
 */
using System;
using UnityEngine;

using Random = UnityEngine.Random;

public class AnimalFactory : MonoBehaviour {

	public GameObject m_animalViewPrefab;
	public GameObject m_animalViewLitePrefab;

	public UIAtlas m_iconAtlasBig;
	public UIAtlas m_iconAtlasSmall;

	public GameObject[] m_animalPrefabs;
	public GameObject m_defaultAnimalPrefab;

	private static
	AnimalFactory m_instance;

	public static
	AnimalFactory Instance {
		get { return m_instance; }
	}

	/// <summary>
	/// DontDestroyOnLoad runs before the duplicate check. A second instance destroys its own
	/// GameObject and throws, and the first instance stays registered.
	/// </summary>
	void Awake() {
		DontDestroyOnLoad( this );

		if ( m_instance != null ) {
			Destroy( gameObject );
			throw new UnityException( "AnimalFactory.Awake() is called second time" );
		}
		m_instance = this;

	}

	public
	AnimalViewLite Create( string animalType, bool lite ) {
		AnimalViewLite animal;

		if (lite) {
			animal = ((GameObject)Instantiate(m_animalViewLitePrefab)).GetComponent<AnimalViewLite>();
		}
		else {
			// The AnimalView is stored as AnimalViewLite, so AnimalView must derive from it. That
			// is why both branches can share the two-argument Initialize.
			animal = ((GameObject)Instantiate(m_animalViewPrefab)).GetComponent<AnimalView>();
		}

		animal.Initialize(animalType, GetAnimalModel(animalType));
		return animal;
	}

	public
	AnimalView Create( string animalType ) {
		var obj = (GameObject)Instantiate( m_animalViewPrefab );
		var animal = obj.GetComponent<AnimalView>();

		// The flag is a substring test against one concatenated string. For example, a loaded
		// level named "RaceJungle" gives true.
		animal.Initialize( animalType, GetAnimalModel( animalType ), "RaceRaceJungleRaceWinter".Contains( Application.loadedLevelName ) );

		return animal;
	}

	public
	AnimalView Create( string animalType, Texture2D animalTexture, Transform parent, Animal animal ) {
		// Builds the view through the singleton Instance, then parents it at the local origin with
		// no rotation.
		var animalView = Instance.Create( animalType );
		animalView.Animal = animal;

		animalView.gameObject.transform.parent = parent;
		animalView.gameObject.transform.localPosition = Vector3.zero;
		animalView.gameObject.transform.localRotation = Quaternion.identity;

		animalView.SetTexture( animalTexture ); 

		return animalView;
	}

	public
	Texture2D GetAnimalTexture( string animalType, int colorOptionIndex ) {
		// The cache key joins the type and index, so "lion" with index 2 becomes "lion2".
		Texture2D texture = AnimalTextureFactory.Instance.CreateTexture( animalType + colorOptionIndex );

		// Fallbacks: a missing non-zero index logs a warning and retries index 0 of the same type.
		// A missing index 0 switches to "tiger" index 0.
		if ( texture == null && colorOptionIndex == 0 )
			return GetAnimalTexture( "tiger", 0 );

		if ( texture == null ) {
			Debug.LogWarning( "Texture for " + animalType + " doesn't exist." );
			if ( colorOptionIndex != 0 ) return GetAnimalTexture( animalType, 0 );
		}

		return texture;
	}

	public
	Texture2D CreateAnimalTexture( string animalType, ColorOption colorOption ) {
		return GetAnimalTexture( animalType, colorOption.ColorOptionIndex );
	}

	public
	Texture2D GetAnimalIcon( string animalType ) {
		return (Texture2D)Resources.Load( "AnimalIcons/" + animalType );
	}

	public
	void SetupAnimalIcon( UISprite sprite, string animalType, bool big = false ) {
		// If the atlas has no sprite named after the type, the shared default icon is shown
		// instead.
		UIAtlas atlas = big ? m_iconAtlasBig : m_iconAtlasSmall;
		string spriteName = animalType;

		if ( atlas.GetSprite( spriteName ) != null ) {
			sprite.spriteName = spriteName;
		} else {
			sprite.spriteName = "animal_icon_default";
		}
	}

	#region Private methods
	private
	GameObject GetAnimalModel( string animalType ) {
		// Prefab names are lowercased but animalType is not, so only a lowercase animalType can
		// match. Null slots in the array are skipped.
		var animalPrefab = Array.Find( m_animalPrefabs, t => {
			if ( t == null ) return false;

			string lowercaseName = t.name.ToLower();
			return lowercaseName.Equals( animalType );

		} );

		if ( animalPrefab == null ) {
			Debug.LogError( "Animal prefab " + animalType + " not found. Using default animal prefab instead." );
			animalPrefab = m_defaultAnimalPrefab;
		}
		// Returns a new instance, so each view gets its own model object.
		return (GameObject)Instantiate( animalPrefab );
	}
	#endregion
}
