/*
 * Starts the PSDK at launch, then loads the Initialization scene. The scene loads when the PSDK
 * reports it is ready, or at once if setup fails. The success flag plays no part in choosing the
 * scene.
 */
using TabTale.Plugins.PSDK;
using UnityEngine;

public class PsdkInitializationSceneController : MonoBehaviour
{
	private void Start()
	{
		if (!SetupPsdk())
		{
			OnPsdkInitialized(false);
		}
	}

	private void OnEnable()
	{
		// OnEnable runs before Start, so this handler is attached before setup can raise the ready
		// event.
		PsdkSingleton<PsdkStartupListnerService>.Instance.onPsdkReady += HandleOnPsdkReady;
	}

	private void OnDisable()
	{
		PsdkSingleton<PsdkStartupListnerService>.Instance.onPsdkReady -= HandleOnPsdkReady;
	}

	private bool SetupPsdk()
	{
		Debug.Log("Initializing Psdk...");
		ChartboostHelper.GetInstance().Initialize();
		if (PsdkSingleton<PSDKMgr>.Instance.Setup(null, null))
		{
			PsdkSingleton<PSDKMgr>.Instance.GetAppLifecycleManager().SetConfigParams(300L, 3600L);
			return true;
		}
		Debug.LogError("Couldn't initialize Psdk");
		return false;
	}

	private void OnPsdkInitialized(bool success)
	{
		Application.LoadLevel("Initialization");
	}

	private void HandleOnPsdkReady()
	{
		Debug.Log("Psdk initialized successfully");
		OnPsdkInitialized(true);
	}
}
