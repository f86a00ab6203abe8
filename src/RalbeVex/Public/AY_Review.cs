/*
 * Offers a static RequestReview call whose empty body does nothing.
 */
namespace RalbeVex.Public
{
	public class AY_Review
	{
		public static void RequestReview()
		{
		}
	}
}
