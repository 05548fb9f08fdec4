/*
 * Loads the "Win" scene whenever this component becomes enabled or its object becomes active.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameWinScript : MonoBehaviour
{
    void OnEnable()
    {
        SceneManager.LoadScene("Win");
    }
}
