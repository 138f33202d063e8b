using UnityEngine;

public abstract class DGSingleton<T> : MonoBehaviour where T : DGSingleton<T> {
	private static T _instance;
	public static T Instance {
		get {
			// Unity's null check also catches a destroyed instance, which is then found or created
			// again.
			if (DGSingleton<T>._instance == null) {
				DGSingleton<T>._instance = UnityEngine.Object.FindObjectOfType<T> ();
				if (!DGSingleton<T>._instance) {
					// With none in the scene, a new object named after the type is created.
					DGSingleton<T>._instance = new GameObject (typeof(T).ToString ()).AddComponent<T> ();
				}
			}

			return DGSingleton<T>._instance;
		}
	}

	public virtual void Awake() {
		// The first instance is kept across scenes, and any later duplicate destroys itself. An
		// instance the getter already found in the scene is that first one.
		if (DGSingleton<T>._instance == null || DGSingleton<T>._instance == this) {
			DGSingleton<T>._instance = this as T;
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy (gameObject);
		}
	}

	private void OnApplicationQuit () {
		DGSingleton<T>._instance = null;
	}
	#region instance Methods *

	#region Public Virtual Methods *



	#endregion

	#region Public Methods *



	#endregion


	#region Event Handlers *



	#endregion


	#region Internal Methods *


	#endregion

	#endregion


	#region Custom Methods *




	#endregion

	#region Public Value *



	#endregion

	#region Private Value *



	#endregion


	#region Properties *



	#endregion
}
