using UnityEngine;

/// <summary>
/// Both arguments default to empty; set dataField to name the field holding the SkeletonDataAsset.
/// </summary>
public class SpineSkin : PropertyAttribute {
	public string startsWith = string.Empty;
	public string dataField = string.Empty;

	/// <summary>Stores a SkeletonDataAsset reference of the same component in a field with the name dataField. Skin names will begin with startsWith.</summary>
	public SpineSkin (string startsWith = "", string dataField = "") {
		this.startsWith = startsWith;
		this.dataField = dataField;
	}
}

/// <summary>
/// Same arguments as SpineSkin, but the names filtered are animation names.
/// </summary>
public class SpineAnimation : PropertyAttribute {
	public string startsWith = string.Empty;
	public string dataField = string.Empty;

	/// <summary>Stores a SkeletonDataAsset reference of the same component in a field with the name dataField. Animation names will begin with startsWith.</summary>
	public SpineAnimation (string startsWith = "", string dataField = "") {
		this.startsWith = startsWith;
		this.dataField = dataField;
	}
}

public class SpineAtlasRegion : PropertyAttribute {
	public SpineAtlasRegion () {
	}
}
