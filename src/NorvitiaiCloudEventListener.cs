/*
 * Component whose key-value-store change handler is empty, so every call does nothing.
 */
using System.Collections;
using UnityEngine;

public class NorvitiaiCloudEventListener : MonoBehaviour
{
    void keyValueStoreDidChangeEvent(ArrayList keys)
    {
    }
}
