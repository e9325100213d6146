using UnityEngine;
using System.Collections;

/// <summary>
/// Downloads one remote image and puts it on this object's MeshRenderer material.
/// </summary>
public class TestFB : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        StartCoroutine(findTex());
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator findTex()
    {
        WWW www = new WWW("https://cdn.example/profile/avatar.jpg");
        // Waits until the download finishes before reading the texture.
        yield return www;
        Texture2D m_tex = www.texture;
        yield return m_tex;

        GetComponent<MeshRenderer>().material.mainTexture = m_tex;

    }
}
