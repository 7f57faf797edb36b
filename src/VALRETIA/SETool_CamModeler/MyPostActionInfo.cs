namespace VALRETIA.SETool_CamModeler
{
	/// <summary>
	/// Represents the actions that have to be done after
	/// Solid Edge has finished its job.
	/// </summary>
	internal class MyPostActionInfo : VALRETIA.ToolsBase.PostActionInfo
	{

		/// <summary>
		/// Reinitializes the post action information.
		/// </summary>
		public override void ClearActions()
		{
			base.ClearActions();
            // Also clears DoPostAction, so no post action runs until it is set again.
            this.DoPostAction = false;
		}

		/// <summary>
		/// Indicates if post actions are in order.
		/// </summary>
		/// <param name="LastCommandID">Last run SE Tool</param>
		/// <returns></returns>
		public override bool IsPostActionsNeeded(int LastCommandID)
		{

            // Post actions run only when the base check and DoPostAction both hold.
            if (base.IsPostActionsNeeded(LastCommandID) && DoPostAction)
			{
				return true;

			}
			else
			{
				return false;
			}

		}


		public override string ToString()
		{
			return base.ToString() + " from Tool implementation.";
		}

	}
}
