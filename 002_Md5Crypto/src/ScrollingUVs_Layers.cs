/*
 * Scrolls a texture offset by uvAnimationRate per second of frame time.
 */
using UnityEngine;
 
public class ScrollingUVs_Layers : MonoBehaviour {
  
  public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );
  public string textureName = "_MainTex";
 
  Vector2 uvOffset = Vector2.zero;
  
  void LateUpdate()
  {
    uvOffset += ( uvAnimationRate * Time.deltaTime );
    if( GetComponent<Renderer>().enabled )
    {
      // Writes to sharedMaterial, so every renderer using that material scrolls together.
      GetComponent<Renderer>().sharedMaterial.SetTextureOffset( textureName, uvOffset );
    }
	}
}
