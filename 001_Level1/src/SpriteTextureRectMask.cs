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

	/// <summary>
	/// Runs after Update movement, so the clip follows this frame's transform; ExecuteInEditMode
	/// keeps it live in the editor too.
	/// </summary>
	void LateUpdate () {
		Clip ();
	}

	private void Clip(){
		if (maskMaterials != null) {

			if(isTextureMask){
				// This branch packs (x, y, width, height) and ignores rotation; the other packs
				// two corners (x1, y1, x2, y2). E.g. textureSize (-0.5,-0.5,1,1), scale 2,
				// position (3,0): here (2,-1,2,2), otherwise (2,-1,4,1).
				m_TextureRect.x = textureSize.x * transform.lossyScale.x + transform.position.x;
				m_TextureRect.y = textureSize.y * transform.lossyScale.y + transform.position.y;
				m_TextureRect.z = textureSize.width * transform.lossyScale.x;
				m_TextureRect.w = textureSize.height * transform.lossyScale.y;
			}else{
				Vector3 temp = new Vector3(transform.position.x, transform.position.y, transform.position.z);
				Matrix4x4 m = Matrix4x4.TRS(temp, transform.rotation, transform.lossyScale) ;

				temp = new Vector3(textureSize.x  , textureSize.y , 0); 
				temp = m.MultiplyPoint3x4(temp);

				m_TextureRect.x = temp.x;
				m_TextureRect.y = temp.y;

				temp = new Vector3(textureSize.x + textureSize.width, textureSize.y + textureSize.height, 0); 
				temp = m.MultiplyPoint3x4(temp);
				m_TextureRect.z = temp.x;
				m_TextureRect.w = temp.y;
			}

				Vector3 temp2 = new Vector3(transform.position.x, transform.position.y, transform.position.z);
				Matrix4x4 m2 = Matrix4x4.TRS(temp2, transform.rotation, transform.lossyScale) ;

				// The mask rect is always sent as two transformed corners.
				temp2 = new Vector3(maskSize.x  , maskSize.y , 0); 
				temp2 = m2.MultiplyPoint3x4(temp2);

				m_rect.x = temp2.x;
				m_rect.y = temp2.y;

				temp2 = new Vector3(maskSize.x + maskSize.width, maskSize.y + maskSize.height, 0); 
				temp2 = m2.MultiplyPoint3x4(temp2);
				m_rect.z = temp2.x;
				m_rect.w = temp2.y;	
			

			for(int i = 0 ; i < maskMaterials.Length ; i++){
				if(maskMaterials[i]){
					maskMaterials[i].SetVector("_ClipRect", m_TextureRect);
					maskMaterials[i].SetVector("_ClipRect2", m_rect);	

					// Left unset otherwise, so the material keeps its current _MaskTex.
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
		Vector3 temp = new Vector3(transform.position.x, transform.position.y, transform.position.z);
		Matrix4x4 m = Matrix4x4.TRS(temp, transform.rotation, transform.lossyScale) ;
		Matrix4x4 oldm = Gizmos.matrix;
		Gizmos.matrix *= m;
		Gizmos.DrawWireCube( new Vector3(rect.x , rect.y, 0)+new Vector3(rect.width/2, rect.height/2,0), new Vector3(rect.width, rect.height, 0.1f));
		Gizmos.matrix = oldm;
	}
}
