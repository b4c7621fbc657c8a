/*
 * Resizes a background UISprite once at Start so that, in UIRoot units, it covers the screen while
 * keeping a 1280x720 aspect, and can move an effect along with it.
 */
using UnityEngine;

public class NGUIBgSpriteFixer : MonoBehaviour
{
	public float m_ExW = 2;
	
	public float m_ExH = 2;
	
	public UIRoot m_uiRoot;
	
	public UISprite m_Texture;
	
	private float
		CurTexture_s,
		CurScreen_s,
		m_Height_s,
		Width_s,
		Height_s;
	
	private const float Texture_Width = 1280f,Texture_Height = 720f;
	
	public Transform _effect;
	
	public float _effectX = 0.61f;
	
	public float _effectY = 0.5f;

	void Start () 
	{
		if (m_Texture == null)
			m_Texture = GetComponent<UISprite>();
		// Start uses BaseOnMix, so the FixWidth branch is not reached from here.
		ScaleTexture(ScaleType.BaseOnMix);
	}
	
	private void ScaleTexture (ScaleType Type) 
	{
		// A screen of exactly 1280x720 leaves both the sprite and the effect unchanged.
		if (Screen.width == Texture_Width && Screen.height == Texture_Height) 
			return;
		
		if (m_uiRoot == null)
			m_uiRoot = GetComponentInParent<UIRoot>();
		
		// Converts screen pixels to UI units; with activeHeight 720 and a 1080-pixel-high screen
		// this is about 0.667.
		m_Height_s = (float)m_uiRoot.activeHeight / (float)Screen.height;
		if (Type == ScaleType.FixWidth) 
		{
			SetHeighWidth(Screen.width * m_Height_s, Screen.height * m_Height_s);
		} 
		else if (Type == ScaleType.BaseOnMix) 
		{	
			Width_s = (float)Screen.width / Texture_Width * m_Height_s;
			Height_s = (float)Screen.height / Texture_Height * m_Height_s;	
			// The larger factor wins so the sprite covers both axes; 2400x1080 with activeHeight
			// 720 gives 1.25 against 1.0 and a size of 1600x900, while equal factors leave the
			// size unchanged.
			if (Width_s > Height_s) 
			{
				SetHeighWidth(Texture_Width * Width_s, Texture_Height * Width_s);
			} 
			else if (Width_s < Height_s) 
			{
				SetHeighWidth(Texture_Width * Height_s, Texture_Height * Height_s);
			}
			
			if(_effect != null)
			{
				Vector3 _v3 = _effect.transform.localPosition;
				if(m_Texture != null)
				{
					// Uses 960x640 as its base; a 1602x902 sprite with the default factors puts
					// the effect at x 195.81 and y 65.5.
					_v3.x = (m_Texture.width - 960)*0.5f*_effectX;
					_v3.y = (m_Texture.height - 640)*0.5f*_effectY;
				}
				_effect.transform.localPosition = _v3;
			}
		}
	}

	private void SetHeighWidth(float m_ScreenWidth,float m_ScreenHeight)
	{
		if (m_Texture == null) 
			return;
		// The margin is added before rounding up, so a width of 1600 becomes 1602 with the default
		// m_ExW.
		m_Texture.width = Mathf.CeilToInt(m_ScreenWidth + m_ExW);
		m_Texture.height = Mathf.CeilToInt(m_ScreenHeight + m_ExH);
	}
}
