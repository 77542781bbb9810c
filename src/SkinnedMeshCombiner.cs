/*
 * At start, merges every child skinned mesh into one skinned mesh renderer on this object and
 * destroys the originals. Bone weights are shifted so that each mesh's indices point into one
 * combined bone list. Bind poses are rebuilt from the bones' current world matrices relative to
 * this object. Main textures are packed into one atlas, each vertex's UVs are remapped into its
 * mesh's rect, and a new Mobile/Diffuse material uses that atlas.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkinnedMeshCombiner : MonoBehaviour {

	void Start () {
		SkinnedMeshRenderer[] smr = GetComponentsInChildren<SkinnedMeshRenderer>();
		
		List<Transform> _bones = new List<Transform>();
		List<BoneWeight> _boneWeights = new List<BoneWeight>();
		List<CombineInstance> _combineInstances = new List<CombineInstance>();
		List<Texture2D> _textures = new List<Texture2D>();
		
		int n = 0;
		foreach(SkinnedMeshRenderer r in smr) n += r.sharedMesh.subMeshCount;
		// Each mesh's vertex count is stored here so later steps can tell which atlas rect a
		// combined vertex belongs to.
		int[] vertexCounts = new int[n];
		
		int boneOffset = 0;
		for(int i=0; i < smr.Length; i++) {
			SkinnedMeshRenderer tSMR = smr[i];

			BoneWeight[] meshBoneWeights = tSMR.sharedMesh.boneWeights;
			
			for(int bw = 0; bw < meshBoneWeights.Length; bw++) {
				BoneWeight tBoneWeight = meshBoneWeights [bw];
 				
				// Example: if the first mesh has 20 bones, bone index 3 in the second mesh becomes
				// 23, which is its position in _bones.
				tBoneWeight.boneIndex0 += boneOffset;
				tBoneWeight.boneIndex1 += boneOffset;
				tBoneWeight.boneIndex2 += boneOffset;
				tBoneWeight.boneIndex3 += boneOffset;
				
				_boneWeights.Add(tBoneWeight);
			}
			
			boneOffset += tSMR.bones.Length;
			
			Transform[] tBones = tSMR.bones;
			foreach(Transform bone in tBones)
				_bones.Add(bone);
				
			if(tSMR.material.mainTexture != null)
				_textures.Add(tSMR.renderer.material.mainTexture as Texture2D);
			
			
			
			CombineInstance tCom = new CombineInstance();
			tCom.mesh = tSMR.sharedMesh;
			
			vertexCounts[i] = tCom.mesh.vertexCount;
			
			tCom.transform = tSMR.transform.localToWorldMatrix;

			_combineInstances.Add(tCom);
			
			Destroy(tSMR.gameObject);
		}
		
		List<Matrix4x4> bindposes = new List<Matrix4x4>();
		for(int b = 0; b < _bones.Count; b++) {
			bindposes.Add(_bones[b].worldToLocalMatrix * transform.localToWorldMatrix);
		}
		
		SkinnedMeshRenderer r2 = gameObject.AddComponent<SkinnedMeshRenderer>();
		r2.sharedMesh = new Mesh();
		r2.sharedMesh.CombineMeshes(_combineInstances.ToArray(), true, true);
		
		Texture2D skinnedMeshAtlas = new Texture2D(128, 128);
		Rect[] uvs = skinnedMeshAtlas.PackTextures(_textures.ToArray(), 0);
		
		Vector2[] oldUVs = r2.sharedMesh.uv;
		Vector2[] atlasUVs = new Vector2[oldUVs.Length];
		
		int q = 0;
		int _vertexOffset = 0;
		// Combined vertices follow the instance order, so q moves to the next mesh once v passes
		// the running total; with counts 100 and 50, vertices 0-99 use rect 0 and 100-149 use rect
		// 1.
		for(int v = 0; v < atlasUVs.Length; v++) {
			if(v >= vertexCounts[q] + _vertexOffset) {
				_vertexOffset += vertexCounts[q];
				q++;
			}
			
			// Lerp maps a 0..1 UV into that mesh's rect inside the atlas.
			atlasUVs[v].x = Mathf.Lerp(uvs[q].xMin, uvs[q].xMax, oldUVs[v].x);
			atlasUVs[v].y = Mathf.Lerp(uvs[q].yMin, uvs[q].yMax, oldUVs[v].y);
		}
		
		Material skinnedMeshMaterial = new Material(Shader.Find("Mobile/Diffuse"));
		skinnedMeshMaterial.mainTexture = skinnedMeshAtlas;
		
		r2.sharedMesh.uv = atlasUVs;
		r2.sharedMaterial = skinnedMeshMaterial;
		
		
		r2.bones = _bones.ToArray();
		r2.sharedMesh.boneWeights = _boneWeights.ToArray();
		r2.sharedMesh.bindposes = bindposes.ToArray();
		r2.sharedMesh.RecalculateBounds();
	}
}
