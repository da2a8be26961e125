/*
 * Pushes two clip rectangles, computed from this transform, into every assigned material as
 * _ClipRect and _ClipRect2, and sets _MaskTex when a mask texture is given. Clip runs in Start and
 * again in every LateUpdate, in edit mode too, so the shader values follow the transform each
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Rect mask.
/// </summary>
[ExecuteInEditMode]
public class SpriteTextureRectMask : MonoBehaviour {
	public Material[] maskMaterials;


	public Rect maskSize = new Rect(0, 0, 1, 1);
	public Rect textureSize = new Rect(0, 0, 1, 1);
	public bool isTextureMask = false;
	private Vector4 m_TextureRect;
	private Vector4 m_rect;
	public Texture2D maskTexture;
	// Use this for initialization
	void Start () {
	
		Clip ();
	}

	void LateUpdate () {
		Clip ();
	}

	private void Clip(){
		if (maskMaterials != null) {

			if(isTextureMask){
				// Texture-mask mode stores x, y, width and height: the offset and size are scaled,
				// the position is added, and rotation is ignored. With position (2,1), scale 2 and
				// textureSize (0,0,1,1), this gives (2,1,2,2).
				m_TextureRect.x = textureSize.x * transform.lossyScale.x + transform.position.x;
				m_TextureRect.y = textureSize.y * transform.lossyScale.y + transform.position.y;
				m_TextureRect.z = textureSize.width * transform.lossyScale.x;
				m_TextureRect.w = textureSize.height * transform.lossyScale.y;
			}else{
				Vector3 point = new Vector3(transform.position.x, transform.position.y, transform.position.z);
				Matrix4x4 m = Matrix4x4.TRS(point, transform.rotation, transform.lossyScale) ;

				// Otherwise both corners of the rect are transformed with rotation included and
				// stored as first corner then opposite corner, so the same example gives
				// (2,1,4,3).
				point = new Vector3(textureSize.x  , textureSize.y , 0); 
				point = m.MultiplyPoint3x4(point);

				m_TextureRect.x = point.x;
				m_TextureRect.y = point.y;

				point = new Vector3(textureSize.x + textureSize.width, textureSize.y + textureSize.height, 0); 
				point = m.MultiplyPoint3x4(point);
				m_TextureRect.z = point.x;
				m_TextureRect.w = point.y;
			}

				// The mask rect always uses the corner form, whatever isTextureMask says.
				Vector3 maskPoint = new Vector3(transform.position.x, transform.position.y, transform.position.z);
				Matrix4x4 m2 = Matrix4x4.TRS(maskPoint, transform.rotation, transform.lossyScale) ;

				maskPoint = new Vector3(maskSize.x  , maskSize.y , 0); 
				maskPoint = m2.MultiplyPoint3x4(maskPoint);

				m_rect.x = maskPoint.x;
				m_rect.y = maskPoint.y;

				maskPoint = new Vector3(maskSize.x + maskSize.width, maskSize.y + maskSize.height, 0); 
				maskPoint = m2.MultiplyPoint3x4(maskPoint);
				m_rect.z = maskPoint.x;
				m_rect.w = maskPoint.y;	
			

			for(int i = 0 ; i < maskMaterials.Length ; i++){
				if(maskMaterials[i]){
					maskMaterials[i].SetVector("_ClipRect", m_TextureRect);
					maskMaterials[i].SetVector("_ClipRect2", m_rect);	

					// A null maskTexture leaves whatever texture the material already had.
					if(maskTexture != null){
						maskMaterials[i].SetTexture("_MaskTex",maskTexture);
					}
				}
			}

		}
	}


	void OnDrawGizmos(){
		Rect rect = maskSize;
		Gizmos.color = Color.red;
		Matrix4x4 m = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale) ;
		Matrix4x4 oldm = Gizmos.matrix;
		Gizmos.matrix *= m;
		// The box is drawn in local space with rect.x and rect.y as its lower-left corner,
		// matching the corners used for _ClipRect2.
		Gizmos.DrawWireCube( new Vector3(rect.x , rect.y, 0)+new Vector3(rect.width/2, rect.height/2,0), new Vector3(rect.width, rect.height, 0.1f));
		Gizmos.matrix = oldm;
	}
}
