using System;
using SEModel = SolidEdgePart_VALRETIA;

namespace VALRETIA.SETool_CamModeler
{
    internal partial class CamModelGenerator
    {
        internal const string PROP_COMMENT = "CAM Comment";

        /// <summary>
        /// Writes the comment of the file handler into the custom file properties of the CAM part
        /// </summary>
        private bool SetProperties(SEModel.PartDocument PartDoc)
        {
            try
            {
                PartDoc.Properties.Item("Custom").Add(PROP_COMMENT, CamFileHandler.Comment ?? "");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
