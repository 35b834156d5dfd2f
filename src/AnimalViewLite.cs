/*
 * Holds an animal model parented under this component and drives its legacy Animation component.
 * Initialize adopts the model and starts Idle, PlayAnimation switches clips by enum name through
 * EnumMap, the speed setters tune two clips by literal name, and SetTexture forwards to the
 * model's TextureChangeable. Initialize must run before any other member, since they all read the
 * model field. The view owns the model and destroys it along with itself.
 */
using UnityEngine;

/// <summary>
/// Intended for e.g. main menu and player statistics panel. Contains:
/// 1. animal model
/// 2. animation handling
/// </summary>
public class AnimalViewLite : MonoBehaviour
{
	/// <summary>
	/// Keep in sync with EnumMap.AnimalAnimationType
	/// </summary>
    public enum AnimalAnimationType
    {
        Happy,
        Idle,
		IdleSpecial1,
        Run,
		RunSuperFast,
        Sad,
        Selected,
        StartFast,
		StartSlow
    }

	// -------------------------------------------------------------------------

	protected GameObject m_animalModel;
	protected Animal m_animal;

    public Animal Animal
    {
        get { return m_animal; }
        set { m_animal = value; }
    }

	public GameObject AnimalModel
	{
		get { return m_animalModel; }
	}

	public Animation AnimalAnimation
	{
		get { return m_animalModel.animation; }
	}

	// -------------------------------------------------------------------------

	public virtual void Initialize(string animalType, GameObject animalModel)
	{
		// Zero local position and identity rotation put the model exactly on this object's pivot,
		// wherever it was spawned.
		m_animalModel = animalModel;
		animalModel.transform.parent = transform;
		animalModel.transform.localPosition = Vector3.zero;
		animalModel.transform.localRotation = Quaternion.identity;
		
		PlayAnimation(AnimalAnimationType.Idle);
	}

	public void PlayAnimation(AnimalAnimationType animalAnimationType, bool queued = false)
	{
		// Cross-fading blends from whatever is playing, while queued play starts only after the
		// clips already playing have completed.
		if (!queued)
		{
			m_animalModel.animation.CrossFade(EnumMap.AnimalAnimationType(animalAnimationType));
		}
		else
		{
            m_animalModel.animation.PlayQueued(EnumMap.AnimalAnimationType(animalAnimationType));
		}
	}

	public void SetStartSlowAnimationSpeed(float speed)
	{
		// Hard-coded start slow animation name
		m_animalModel.animation["StartSlow"].speed = speed;
	}

	public void SetRunAnimationSpeed(float speed)
	{
		// Hard-coded run animation name
		m_animalModel.animation["Run"].speed = speed;
	}

    public void SetTexture(Texture2D texture)
    {
        TextureChangeable textureChangeable = m_animalModel.GetComponent<TextureChangeable>();
        // GetComponent searches only the model's root object, and the error message reads Animal,
        // so Animal must already be set.
        if (textureChangeable == null)
        {
            throw new UnityException("Brarolio-Games, animal '" + m_animal.AnimalType +
                "' doesn't have TextureChangeable component");
        }
        
        textureChangeable.ChangeTexture(texture);
    }

	// -------------------------------------------------------------------------

    protected virtual void OnDestroy()
    {
        DestroyObject(m_animalModel);
    }
}
