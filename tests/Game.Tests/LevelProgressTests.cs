using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LevelProgressTests {
    const float TWO_PI = 2 * Mathf.PI;

    LevelProgress mProgress = new LevelProgress();
    List<int> mCompleted = new List<int>();

    public LevelProgressTests() {
        PlayerPrefs.SetPath(null);
        PlayerPrefs.DeleteAll();
        mProgress.OnComplete += level => mCompleted.Add(level);
    }

    [Fact]
    public void FillingTheRingCompletesWithTheCurrentLevel() {
        ProfileState.CurrentLevel = 4;
        mProgress.AddSpan(0f, 3f);
        mProgress.AddSpan(6f, 3f);
        Assert.Equal(6f / TWO_PI, mProgress.TotalFillPercentage, 5);
        Assert.Empty(mCompleted);
        mProgress.AddSpan(6f, TWO_PI);
        Assert.Equal(new[] { 4 }, mCompleted);
        Assert.Equal(1f, mProgress.TotalFillPercentage);
    }

    [Fact]
    public void OverlapsCountOnceAndMergeSeveralSpans() {
        mProgress.AddSpan(1f, 2f);
        mProgress.AddSpan(3f, 1.5f);
        mProgress.AddSpan(2.5f, 2.5f);
        Assert.Equal(2f / TWO_PI, mProgress.TotalFillPercentage, 5);
        mProgress.AddSpan(4.5f, 5f);
        mProgress.AddSpan(0f, 0.5f);
        mProgress.AddSpan(0.5f, 3.5f);
        mProgress.AddSpan(3.5f, 4.5f);
        Assert.Equal(5f / TWO_PI, mProgress.TotalFillPercentage, 5);
        // One span 0..5 now: a repeat inside it adds nothing.
        mProgress.AddSpan(2f, 4f);
        Assert.Equal(5f / TWO_PI, mProgress.TotalFillPercentage, 5);
    }

    [Fact]
    public void AHalfTurnOrMoreWrapsAcrossZero() {
        var segments = new List<(float, float)>();
        mProgress.OnProgress += (start, end) => segments.Add((start, end));
        mProgress.AddSpan(6f, 0.5f);
        Assert.Equal(new[] { (6f, TWO_PI), (0f, 0.5f) }, segments);
        Assert.Equal((TWO_PI - 5.5f) / TWO_PI, mProgress.TotalFillPercentage, 5);
        mProgress.AddSpan(0.5f, 3f);
        mProgress.AddSpan(3f, 6f);
        Assert.Single(mCompleted);
    }

    [Fact]
    public void ResetEmptiesTheRing() {
        bool reset = false;
        mProgress.OnReset += () => reset = true;
        mProgress.AddSpan(0f, 3f);
        mProgress.Reset();
        Assert.True(reset);
        Assert.Equal(0f, mProgress.TotalFillPercentage);
        mProgress.AddSpan(3f, 6f);
        mProgress.AddSpan(6f, TWO_PI);
        Assert.Equal((TWO_PI - 3f) / TWO_PI, mProgress.TotalFillPercentage, 5);
        Assert.Empty(mCompleted);
    }

    [Fact]
    public void BoundsFindTheSpansAValueCanTouch() {
        var spans = new SpanList { new Span(0, 1), new Span(3, 4), new Span(5, 6), new Span(7, 9) };
        Assert.Equal(1, spans.FindLowerBound(2));
        Assert.Equal(2, spans.FindLowerBound(5.05f));
        Assert.Equal(1, spans.FindLowerBound(4));
        Assert.Equal(1, spans.FindUpperBound(2));
        Assert.Equal(3, spans.FindUpperBound(5.05f));
        Assert.Equal(0, new SpanList().FindLowerBound(1));
    }
}
