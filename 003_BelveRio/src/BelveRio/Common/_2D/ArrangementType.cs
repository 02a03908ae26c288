/*
 * Lists four directions, top-bottom, bottom-top, left-right and right-left, for laying items out.
 */
using Microsoft.Xna.Framework;

namespace BelveRio.Common._2D
{
	public enum ArrangementType
	{
		TopToBottom,
		BottomToTop,
		LeftToRight,
		RightToLeft
	};
}
