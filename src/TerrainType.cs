using UnityEngine;

public class TerrainType : MonoBehaviour {

	public enum Surface { Normal, Grass, Sand, Water, Metal, Wood, SameAsSurface } // native surface is listed first
	
	public Surface myType;
	/// <summary>
	/// SameAsSurface means walls on this object report myType.
	/// </summary>
	public Surface myWall = Surface.SameAsSurface; // if "SameAsSurface" returns surface, otherwise...

}
