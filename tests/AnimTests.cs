using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AnimTests
{
    public AnimTests() { Game.Reset(); Game.Manager<ManaAnim>(); }

    [Fact]
    public void ATweenRunsByTheLoopToItsDestinationAndFiresItsFinish()
    {
        var text = new GameObject("Lab", typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        text.alpha = 0;
        TweenCG tween = text.CreateTweenCG(0f, 1f, 0.5f, true, true, Curve.Linear);
        int finished = 0;
        tween.OnForwardFinish += () => finished++;

        text.TweenForCG();
        Game.Frames(10);
        Assert.InRange(text.alpha, 0.3f, 0.5f);
        Game.Frames(30);

        Assert.Equal(1f, text.alpha, 3);
        Assert.Equal(1, finished);
        Assert.Empty(Game.Errors);
    }
}
