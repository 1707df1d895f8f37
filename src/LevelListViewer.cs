using UnityEngine;

/// <summary>
/// The level list's view; LevelManager only keeps a reference to it.
/// </summary>
public class LevelListViewer : MonoBehaviour
{
}
