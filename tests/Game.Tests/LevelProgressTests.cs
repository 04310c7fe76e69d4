/*
 * Drives LevelProgress, which keeps the covered arcs of a ring of 2π radians, through AddSpan and
 * Reset, and checks its fill share, its events and the level it reports on completion. Each test
 * gets a new instance, so the ring and the completed list start empty.
 */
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
        // From 6 back to 3 is less than a half turn, so this covers 3..6 and joins 0..3 into 6
        // radians, short of the full ring.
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
        // Given backwards, this covers 1.5..3; with 1..2 and the empty 2.5..2.5 that makes 1..3,
        // which is 2 radians.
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
        // Spans given at construction count from the start.
        var given = new LevelProgress(new SpanList { new Span(0f, 3f) });
        given.AddSpan(2f, 4f);
        Assert.Equal(4f / TWO_PI, given.TotalFillPercentage, 5);
    }

    [Fact]
    public void AHalfTurnOrMoreWrapsAcrossZero() {
        var segments = new List<(float, float)>();
        mProgress.OnProgress += (start, end) => segments.Add((start, end));
        // 0.5 + π is exact in floats, so this span is exactly a half turn.
        float halfTurn = 0.5f + Mathf.PI;
        // Start above end by a half turn wraps forward across zero and is reported as two
        // segments; 0.5..3.64 then runs forward, and 3.64..halfTurn closes the last gap.
        mProgress.AddSpan(halfTurn, 0.5f);
        mProgress.AddSpan(0.5f, 3.64f);
        Assert.Equal(new[] { (halfTurn, TWO_PI), (0f, 0.5f), (0.5f, 3.64f) }, segments);
        mProgress.AddSpan(3.64f, halfTurn);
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
        // Reset cleared 0..3, so these two spans leave the ring 3 radians short and nothing
        // completes.
        mProgress.AddSpan(3f, 6f);
        mProgress.AddSpan(6f, TWO_PI);
        Assert.Equal((TWO_PI - 3f) / TWO_PI, mProgress.TotalFillPercentage, 5);
        Assert.Empty(mCompleted);
    }
}
