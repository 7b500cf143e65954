using UnityEngine;

/// <summary>
/// Opens and closes the menu panels by sliding them with Tweening. A closed panel hides on arrival.
/// </summary>
public class PanelManager : MonoBehaviour {
    public Tweening[] panels;
    public Vector2 shownPos;
    public Vector2 hiddenPos = new Vector2(0, -2000);

    public void OpenPanel(int i) {
        panels[i].gameObject.SetActive(true);
        panels[i].SetTargetPos(shownPos, false);
    }

    public void ClosePanel(int i) {
        panels[i].SetTargetPos(hiddenPos, true);
    }

    // Called from DeathManager
    public void PlayerDead() {
        for (int i = 0; i < panels.Length; i++) {
            ClosePanel(i);
        }
    }
}
