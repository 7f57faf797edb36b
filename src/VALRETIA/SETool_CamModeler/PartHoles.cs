namespace VALRETIA.SETool_CamModeler
{
	/// <summary>
	/// Sets hole diameters through their hole feature.
	/// </summary>
	static class PartHoles
	{
		/// <summary>
		/// Sets the diameter of the action's hole feature to the rounded CAM value (ToCam) or back
		/// to the nominal value; false when the hole or its data is not found.
		/// </summary>
		internal static bool SetHoleDimension(CamDimAction DimAction, SolidEdgePart_VALRETIA.PartDocument PartDoc, bool ToCam)
		{
			SolidEdgePart_VALRETIA.Hole hole = PartDoc.Models.Item(1).Holes.Item(DimAction.HoleFeatureName);
			if (hole == null || hole.HoleData == null)
				return false;
			hole.HoleData.HoleDiameter = ToCam ? DimAction.CalcRoundedValue : DimAction.DimNominalValue;
			return true;
		}
	}
}
