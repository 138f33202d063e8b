using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A texture still being fetched and the image that shows it once it arrives.
/// </summary>
public class TextureWithImage
{
    public Texture2D m_texture;
    public Image m_image;
}
