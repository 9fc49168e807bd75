using UnityEngine;

public class DisableOnLowEndDevice : MonoBehaviour {

	[Header("Hierarchy")]
	[SerializeField]
	GameObject[] objectsToDisable = null;

	[Header("Editor (Debug)")]
	[SerializeField]
	bool testLowEnd = false;

	[Header("Android Cut-off")]
	[SerializeField]
	int ramCutOff = 1500;

	[SerializeField]
	int gpuMemCutOff = 200;

	void Awake() {
		// Determines performance level of device

		bool isLowEnd = false;

		// First check platform
		if(Application.platform == RuntimePlatform.LinuxEditor || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) {
			// In the editor, testLowEnd simulates a low-end device.
			isLowEnd = testLowEnd;
		}

		else if(Application.platform == RuntimePlatform.IPhonePlayer) {
			// do nothing on iOS
		}

		else if(Application.platform == RuntimePlatform.Android) {
			// For Android, check device RAM and GPU memory 
			isLowEnd = SystemInfo.systemMemorySize < ramCutOff || SystemInfo.graphicsMemorySize < gpuMemCutOff;
		}

		// Disable low end items in hierarchy if needed
		if(isLowEnd) {
			// Every entry must be assigned, or this throws on low-end devices.
			for(int i = 0 ; i < objectsToDisable.Length ; i++) {
				objectsToDisable[i].SetActive(false);
			}
		}
	}

}
