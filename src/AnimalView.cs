/*
 * Drives one racer's effects and sounds on top of AnimalViewLite. Awake finds the effect children
 * by fixed paths, and Initialize loads voice clips from Resources into m_animalSounds, indexed by
 * AnimalSoundType. Race code then toggles dust, boost ribbon, fart cloud, dizzy, sleep and upgrade
 * effects. Fart and step sounds come at random from their own source arrays. A step coroutine runs
 * while m_isRunningLoopRunning is set, and Freeze saves and restores that flag.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;using System;
using Random = UnityEngine.Random;

public class AnimalView : AnimalViewLite {

	public Transform Shadow
	{
		get { return m_shadow.transform;}
	}

	public enum AnimalSoundType
	{
		Garage = 0,
		Win = 1,
		Loose = 2,
		Interaction = 3,
		WarmUp = 4,
		Start = 5,
		Jump1 = 6,
		Jump2 = 7,
		Dizzy = 8,
		Petting = 9,
		Random1 = 10,
		Random2 = 11,
		Random3 = 12,
		Fart = 13,
	}
	
	public enum AnimalFartSoundType
	{
		Fart1 = 0,
		Fart2 = 1,
		Fart3 = 2
	}

	GameObject m_dust;
	ParticleSystem m_failStartDust;
	ParticleSystem m_sleepingParticles;
	FartCloud m_fartCloud;
	GameObject m_shadow = null;
	
	GameObject m_dizzy;
	BoostRibbonEffect m_boostRibbon;
    UpgradeEffect m_upgradeEffect;
    bool m_isRunningLoopRunning = false;

	/// <summary>
	/// Indexed by AnimalSoundType value and needs at least 13 entries, because the voice loops
	/// below touch indices 0 to 12.
	/// </summary>
	public AudioSource[] m_animalSounds;
	public AudioSource[] m_fartSounds;
	public AudioSource[] m_stepSounds;
	public AudioSource m_boostScuff;

	private bool m_prevSleepState;

	void Awake() {
		InitComponents();
		ShowDizzy( false );
	}
	
	void Update () {
		if (Input.GetKeyDown(KeyCode.F))
		{
			EnableBoostEffect(0);
		}
		if(Input.GetKeyDown(KeyCode.G))
		{
			DisableBoostEffect();
		}
		if(Input.GetKeyDown(KeyCode.U))
		{
			DoUpgradeEffect();
		}
	}
	
	/// <summary>
	/// Every child path must exist under this transform, or FindChild returns null and the
	/// .gameObject access throws.
	/// </summary>
	private void InitComponents() {
		m_dust = transform.FindChild("Dust").gameObject;
		m_shadow = transform.FindChild("Shadow").gameObject;
		m_failStartDust = transform.FindChild("Effects/Particles/FailStartDust").gameObject.GetComponent<ParticleSystem>();
		m_fartCloud = transform.FindChild("Effects/Particles/FartCloud").gameObject.GetComponent< FartCloud>();
		m_dizzy = transform.FindChild("Effects/DizzyEffect").gameObject;
		m_boostRibbon = transform.FindChild("Effects/Boost/BoostRibbonEffect").gameObject.GetComponent<BoostRibbonEffect>();
        m_upgradeEffect = transform.FindChild("Effects/UpgradeEffect").gameObject.GetComponent<UpgradeEffect>();
		m_sleepingParticles = transform.FindChild("Effects/Particles/ZSleepingParticles").gameObject.GetComponent<ParticleSystem>();
	}
	
	/// <summary>
	/// Shows the regular ribbon and plays the fart cloud once, then hides the ribbon after the
	/// frame ends.
	/// </summary>
	private IEnumerator PreloadEffects() {
		m_boostRibbon.Show(BoostRibbonEffect.EffectType.Regular);
		m_fartCloud.PlayParticles();
		yield return new WaitForEndOfFrame();
		m_boostRibbon.Hide();
	}
	
	/// <summary>
	/// Entries are set to null after unloading, and PlaySound then logs them as missing.
	/// </summary>
	private void UnloadAllSounds() {
		for(int i = 0; i < m_animalSounds.Length; i++) {
			if(m_animalSounds[i] != null) {
				Resources.UnloadAsset(m_animalSounds[i].clip);
				m_animalSounds[i] = null;
			}
		}
		Resources.UnloadUnusedAssets();
	}
	
	private void LoadAnimalSounds(string animalType) {
		string[] totalSounds = Enum.GetNames(typeof(AnimalSoundType));
		// Trims a two-character suffix that starts with 'v', so "foxv2" becomes "fox" and uses the
		// base animal's folder.
		if (animalType[animalType.Length - 2] == 'v') {
			animalType = animalType.Substring(0, animalType.Length - 2);
		}
	
		
		// Stops one short of the last enum name, so Fart gets no clip here and uses m_fartSounds.
		// Paths look like AnimalSounds/fox/warmup.
		for(int i = 0; i < totalSounds.Length - 1; i++) {
			string path = "AnimalSounds/" + animalType + "/"  + totalSounds[i].ToLower() ;
			m_animalSounds[i].clip = (AudioClip)Resources.Load(path);
			
			// A missing clip falls back to the file of the same name in the bird folder.
			if(m_animalSounds[i].clip == null) {
				path = "AnimalSounds/" + "bird" + "/" + totalSounds[i].ToLower() ;
				m_animalSounds[i].clip = (AudioClip) Resources.Load(path);
			}
			
		}
	}
	
	public void Initialize(string animalType, GameObject animalModel, bool preloadEffects) {
		if(preloadEffects) {
			StartCoroutine(PreloadEffects());
		}
		Initialize(animalType, animalModel);
	}
	
	public override void Initialize(string animalType, GameObject animalModel) {
		base.Initialize(animalType, animalModel);

		LoadAnimalSounds(animalType);
	}

	private void PlayRandomStepSound()
	{
		AudioSource step = m_stepSounds[Random.Range(0, m_stepSounds.Length)];
		step.Play();
	}

	/// <summary>
	/// Started by name so that StopCoroutine("RunningLoop") can stop it; the flag keeps a second
	/// copy from starting.
	/// </summary>
	public void PlayRunningLoop()
	{
		if (m_isRunningLoopRunning)
			return;
		StartCoroutine("RunningLoop");
		m_isRunningLoopRunning = true;
	}
	
	public void StopRunningLoop()
	{
		if (!m_isRunningLoopRunning)
			return;
		StopCoroutine("RunningLoop");
		m_isRunningLoopRunning = false;
	}

	private IEnumerator RunningLoop()
	{
		while (true)
		{
			PlayRandomStepSound();
			// The gap between steps scales with the Run animation speed: at speed 1.5 a step plays
			// every 0.3 seconds.
			float baseSpeed = m_animalModel.animation["Run"].speed;
			yield return new WaitForSeconds(baseSpeed * 0.2f);
		}
	}
	
	/// <summary>
	/// Without forcePlay, a voice sound plays only when no voice is already playing. With
	/// forcePlay, every voice stops first.
	/// </summary>
	public void PlaySound(AnimalSoundType soundType, bool forcePlay = false) {

		if (soundType == AnimalSoundType.Fart)
		{
			m_fartSounds[Random.Range(0, m_fartSounds.Length)].Play();
			return;
		}

		if (soundType == AnimalSoundType.Jump1 || soundType == AnimalSoundType.Jump2)
		{
			// The int upper bound is exclusive, so this picks 6 or 7, which is Jump1 or Jump2.
			soundType = (AnimalSoundType)Random.Range(6, 8);
		}
		if (soundType == AnimalSoundType.Petting)
		{
			// Picks 9, 10 or 11, which is Petting, Random1 or Random2.
			soundType = (AnimalSoundType)Random.Range(9, 12);
		}
		if(m_animalSounds[(int)soundType] != null) {
			if(!forcePlay && !IsAnySoundPlaying()) {
				m_animalSounds[(int)soundType].Play();
			}
			else if(forcePlay) {
				StopAllSounds();
				m_animalSounds[(int)soundType].Play();
			}
		} else {
			Debug.Log ("No sound " + soundType + " found for animal "+ m_animal.AnimalType);
		}
	}

	private bool IsAnySoundPlaying()
	{
		for (int i = 0; i < 13; ++i)
		{
			if (m_animalSounds[i].isPlaying)
				return true;
		}
		
		return false;
	}

	private void StopAllSounds()
	{
		for (int i = 0; i < 13; ++i)
		{
			m_animalSounds[i].Stop();
		}
	}

	public void StopSound(AnimalSoundType soundType) {
		if (soundType == AnimalSoundType.Fart)
		{
			for(int i = 0; i < m_fartSounds.Length; i++) {
				m_fartSounds[i].Stop();
			}
			return;
		}

		m_animalSounds[(int)soundType].Stop();
	}
	
	/// <summary>
	/// Both the ribbon and the cloud take their colours from the animal, and the unicorn gets its
	/// own ribbon type. Turning this off hides the ribbon and stops every fart source.
	/// </summary>
	public void SetFarting(bool value) {
		if(value) {
			Color[] colors = m_animal.FartColor;
			
			m_boostRibbon.FartColor = colors;
            m_boostRibbon.Show(m_animal.AnimalType == "unicorn" ? 
                               BoostRibbonEffect.EffectType.Rainbow : 
                               BoostRibbonEffect.EffectType.Regular);
			
			m_fartCloud.FartColor = colors;
			m_fartCloud.PlayParticles();
			
			PlaySound(AnimalSoundType.Fart);
		} else {
			m_boostRibbon.Hide();
			StopSound(AnimalSoundType.Fart);
		}
	}

	/// <summary>
	/// Differs from SetFarting: it passes velocity to the cloud, stops the dust and plays the scuff
	/// sound instead of a fart.
	/// </summary>
	public void EnableBoostEffect (float velocity)
	{
		Color[] colors = m_animal.FartColor;
		m_dust.particleSystem.Stop();
		m_boostRibbon.FartColor = colors;
		m_boostRibbon.Show(m_animal.AnimalType == "unicorn" ? 
                               BoostRibbonEffect.EffectType.Rainbow : 
                               BoostRibbonEffect.EffectType.Regular);

		m_fartCloud.FartColor = colors;
		m_fartCloud.PlayParticles(velocity);

		m_boostScuff.Play();
	}

	public void DisableBoostEffect()
	{
		m_dust.particleSystem.Play();
		m_boostRibbon.Hide();
		m_boostScuff.Stop();
	}

	public void ToggleSleepingEffect(bool value) 
	{

		// The achievement counts once for each change from sleeping to awake, not for repeated
		// false calls.
		if (m_prevSleepState && !value)
			SocialManager.Instance.IncrementAchievementValue(SocialManager.EAchievementType.Rise_And_Shine, 1);

		m_prevSleepState = value;

		if (value)
		{
			m_sleepingParticles.Play();
		}
		else
		{
			m_sleepingParticles.Stop();
		}
	}

	public void DoUpgradeEffect()
	{
		m_upgradeEffect.StartEffect();
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		GameObject.DestroyObject(m_dust);
		GameObject.DestroyObject(m_shadow);
		UnloadAllSounds();
	}
	
	public void PlayDustParticles(bool play) {
		if(play) {
			m_dust.particleSystem.Play();
		} else {
			m_dust.particleSystem.Stop();
		}
	}
	
	public void PlayFailStartDust(bool play) {
		if(play) {
			m_failStartDust.particleSystem.Play();
		} else {
			m_failStartDust.particleSystem.Stop();
		}
	}
	
	public void ShowDizzy(bool show) {
		m_dizzy.gameObject.SetActive(show);

		if (show)
			PlaySound(AnimalSoundType.Dizzy, true);
	}
	
	/// <summary>
	/// PlayDustParticles(false) comes last so it stops the dust that DisableBoostEffect restarted.
	/// </summary>
	public void DisableRaceEffects() {
		m_dizzy.gameObject.SetActive(false);
		DisableBoostEffect();
		StopRunningLoop();
		SetFarting(false);
		PlayDustParticles(false);
	}

	Dictionary<string, System.Object> m_beforeFreezeState = new Dictionary<string, object>();

	/// <summary>
	/// Freeze(true) must come before Freeze(false), because unfreezing reads a key that only
	/// freezing stores. Steps restart only if they were running when the racer was frozen.
	/// </summary>
	public void Freeze(bool freeze)
	{
		if (freeze) 
		{
			m_beforeFreezeState["m_isRunningLoopRunning"] = m_isRunningLoopRunning;
			StopRunningLoop();
		}
		else
		{
			if ((bool)m_beforeFreezeState["m_isRunningLoopRunning"])
				PlayRunningLoop();
		}
	}
}
