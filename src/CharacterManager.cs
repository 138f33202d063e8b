/*
 * Loads every stick, head, body and body-part mesh from Resources once and keeps them for the
 * whole session, so the dummy scripts can index them. Instance returns the cached copy, finds one
 * in the scene, or creates a bare object with this component. Awake keeps the first instance,
 * destroys duplicates and marks the object to survive scene loads. The mesh lists are filled in
 * Awake, so readers see them only after it has run.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Character manager.
/// </summary>
public class CharacterManager : MonoBehaviour
{
    public int m_modelCount;
    public string m_path;
    public string m_stickName;
    public string m_headName;
    public string m_bodyName;
    public List<string> m_bodyPartsName;
    public string m_indexingName;
    public List<Sprite> m_headImages;

    public List<Mesh> m_sticks;
    public List<Mesh> m_heads;
    public List<Mesh> m_bodies;
    public List<List<Mesh>> m_bodiesParts;
    public List<float> m_bodiesPosY;

    private static CharacterManager _instance;
    public static CharacterManager Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<CharacterManager> ();
                if (!_instance) {
                    _instance = new GameObject ( typeof (CharacterManager).ToString ()).AddComponent<CharacterManager> ();
                }
            }
            return _instance;
        }
    }

    public virtual void Awake () {
        if (_instance == null)
            _instance = this;
        else if (_instance != this) {
            Destroy (gameObject);
            return;
        }

        DontDestroyOnLoad (gameObject);

        // Sticks.
        for (int i = 0; i < m_modelCount; i++)
        {
            // The joined path is itself the format string, so m_indexingName must hold the {0}
            // placeholder that receives the 1-based model number; with m_path "Models/",
            // m_stickName "Stick" and m_indexingName "{0:00}", i = 0 loads "Models/Stick_01".
            Mesh mesh = Resources.Load(string.Format(m_path + m_stickName + "_" + m_indexingName, i + 1), typeof(Mesh)) as Mesh;
            // A missing mesh is skipped, so every later mesh moves down one slot in the list.
            if (mesh) {
                m_sticks.Add(mesh);
            }
        }

        // Heads.
        for (int i = 0; i < m_modelCount; i++) {
            Mesh mesh = Resources.Load(string.Format(m_path + m_headName + "_" + m_indexingName, i + 1), typeof(Mesh)) as Mesh;
            if (mesh) {
                m_heads.Add(mesh);
            }
        }

        // Bodies.
        for (int i = 0; i < m_modelCount; i++)
        {
            Mesh mesh = Resources.Load(string.Format(m_path + m_bodyName + "_" + m_indexingName, i + 1), typeof(Mesh)) as Mesh;
            if (mesh)
            {
                m_bodies.Add(mesh);
            }
        }

        // Body parts.
        m_bodiesParts = new List<List<Mesh>>();
        // Every model gets its entry and every part its slot, a missing mesh as an empty one, so
        // the lists line up with the model index and with the part slots.
        for (int i = 0; i < m_modelCount; i++)
        {
            List<Mesh> meshes = new List<Mesh>();
            for (int j = 0; j < m_bodyPartsName.Count; j++) {
                Mesh mesh = Resources.Load(string.Format(m_path + m_bodyPartsName[j] + "_" + m_indexingName, i + 1), typeof(Mesh)) as Mesh;
                meshes.Add(mesh);
            }
            m_bodiesParts.Add(meshes);
        }
    }

    private void OnApplicationQuit()
    {
        // Clears the cached reference when the application quits.
        _instance = null;
    }
}
