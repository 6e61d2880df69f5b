using LibraMage;
using LibraMage.Results;
using UnityEngine;
using Xunit;

public class LibraMageTests
{
    [Fact]
    public void TangentCircleSitsInTheCornerAndTouchesBothLines()
    {
        // A right angle at the origin: the circle of radius 1 touches x and y at 1 from the corner.
        TangentCircleResult corner = LibraMageUtils.GetCircleTangentToTwoLines(Vector2.zero, new Vector2(5, 0), new Vector2(0, 3), 1f);
        Assert.True(corner.Circle.Center == new Vector2(1, 1));
        Assert.True(corner.FirstIntersectionPoint == new Vector2(1, 0));
        Assert.True(corner.SecondIntersectionPoint == new Vector2(0, 1));

        // A straight line: both tangent points are the corner itself and the centre is off the line.
        TangentCircleResult straight = LibraMageUtils.GetCircleTangentToTwoLines(Vector2.zero, new Vector2(-2, 0), new Vector2(2, 0), 1f);
        Assert.True(straight.FirstIntersectionPoint == Vector2.zero);
        Assert.True(straight.SecondIntersectionPoint == Vector2.zero);
        Assert.Equal(1f, Mathf.Abs(straight.Circle.Center.y), 4);
    }
}
