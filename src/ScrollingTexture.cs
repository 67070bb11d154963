using UnityEngine;

/// <summary>
/// Scrolls this object's texture in V by scrollSpeedV a second; Throttle sets the speed.
/// </summary>
public class ScrollingTexture : MonoBehaviour
{
	public float scrollSpeedV;

	private Renderer _renderer;

	void Start()
	{
		_renderer = GetComponent<Renderer>();
	}

	void Update()
	{
		Material mat = _renderer.material;
		mat.mainTextureOffset = mat.mainTextureOffset + new Vector2(0, scrollSpeedV * Time.deltaTime);
	}
}
