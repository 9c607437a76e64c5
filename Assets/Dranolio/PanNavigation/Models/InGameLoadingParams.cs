/*
 * Navigation parameters for the in-game loading content; unlike the other parameter types here, it
 * uses queue navigation.
 */
using Assets.Dranolio.PanNavigation.Models;

namespace Assets.Dranolio.PanNavigation.Models
{
	public class InGameLoadingParams : NavParams
	{
		public InGameLoadingParams()
            : base(ContentType.InGameLoading, NavigationType.Queue)
		{

		}
	}
}
