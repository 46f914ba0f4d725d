/*
 * Empty MonoBehaviour; adding it to an object gives that object no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class iPhoneX : MonoBehaviour
{}
