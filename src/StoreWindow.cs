/*
 * Empty marker component; StoreWindowManager collects objects carrying it.
 */
using UnityEngine;

public class StoreWindow : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
