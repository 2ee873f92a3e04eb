/*
 * Declares a Unity component whose constructor and Main method both have empty bodies.
 */
using UnityEngine;

[System.Serializable]
public class LangDemoJS : MonoBehaviour
{
    public LangDemoJS () {}

    public void Main () {}
}
