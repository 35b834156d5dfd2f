/*
 * On Awake, replaces the shared mesh's UVs with a box-style projection: each vertex takes the two
 * world coordinates off the dominant axis of its world normal, scaled by 0.1 so one UV unit spans
 * ten world units. Because the mesh is shared, every renderer using it gets these UVs.
 */
using UnityEngine;

public class CubicUVMapping : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		
		  Mesh mesh = GetComponent<MeshFilter>().sharedMesh;
		  Vector2[] uvs = new Vector2[mesh.vertices.Length];
		 
		  for ( int i = 0; i < mesh.vertices.Length; i++ ) {
		    Vector3 normal = transform.TransformDirection (mesh.normals [i]);
		    Vector3 pos = transform.TransformPoint(mesh.vertices [i]);  
		 
		    if (Mathf.Abs ( normal.y ) >= Mathf.Abs(normal.x) && Mathf.Abs ( normal.y ) >= Mathf.Abs(normal.z)) {
		      uvs[i] = new Vector2 ( pos.x, pos.z );
		    } 
		    else if (Mathf.Abs ( normal.x ) > Mathf.Abs(normal.y) && Mathf.Abs ( normal.x ) >= Mathf.Abs(normal.z)) {
		      uvs[i] = new Vector2 ( pos.y, pos.z );
		    } 
		    else if (Mathf.Abs ( normal.z ) > Mathf.Abs(normal.x) && Mathf.Abs ( normal.z ) > Mathf.Abs(normal.y)) {
		      uvs[i] = new Vector2 ( pos.x, pos.y );
		    } 
		    else {
		      throw new UnityException("dddd");
		    }
		 
		    uvs[i] *= 0.1f;
		  }
		  mesh.uv = uvs;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
