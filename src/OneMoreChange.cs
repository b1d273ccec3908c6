/*
 * Shows a revive panel. Accepting hides it only when Gameplay allows the reborn. Exit hands
 * control back to Gameplay.
 */
using UnityEngine;

public class OneMoreChange : MonoBehaviour {

    void Start() {
    }

    public void Show() {
        gameObject.SetActive(true);
    }

    public void OnRebornButtonClicked() {
        if (Gameplay.Instance.OnReborn())
        {
            gameObject.SetActive(false);
        }
    }

    public void OnExitClicked() {
		Gameplay.Instance.Exit();
    }

    void Update() {
    }
}
