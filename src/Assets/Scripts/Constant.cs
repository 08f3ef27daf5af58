/*
 * Stores the last-awoken instance statically and, on changeState, shows the panel at that index
 * and hides every other one.
 */
using UnityEngine;

public class Constant : MonoBehaviour
{
    public static Constant instance;

    public GameObject[] statePanels;

    void Awake() {
        instance = this;
    }

    public void changeState(int state) {
        for (int i = 0; i < statePanels.Length; i++) {
            statePanels[i].SetActive(i == state);
        }
    }
}
