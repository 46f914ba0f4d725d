/*
 * An empty MonoBehaviour with no fields, methods or Unity callbacks.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using GameEnums;

public class ChallengeCheats : MonoBehaviour
{
}
