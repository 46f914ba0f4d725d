using UnityEngine;
using UnityEngine.UI;

/**
 * FPS monitoring class that calculates average frames per a
 * a certain unit of time.
 */ 
public class FPSDisplay : MonoBehaviour
{
    float deltaTime = 0f;

    void Update()
    {
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
    }
}
