/*
 * Bootstraps the game by attaching Initializer to this object on Awake.
 */
using UnityEngine;
public class Main : MonoBehaviour {
    private void Awake() { gameObject.AddScript<Initializer>(); }
}
