/*
 * Component with no code; its type alone marks a home.
 */
using UnityEngine;

public class Home : MonoBehaviour
{
}
