/*
 * Marks the serialized object so that it survives scene loads once this component wakes.
 */
using UnityEngine;

public class MyDontDestroy : MonoBehaviour
{
    [SerializeField]
    private GameObject mGo;

    private void Awake()
    {
        DontDestroyOnLoad(mGo);
    }
}
