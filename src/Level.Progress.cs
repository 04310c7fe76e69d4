/*
 * Tracks how much of a circle, in radians from 0 to 2π, has been covered, as a sorted list of
 * non-overlapping spans with a running total of their lengths. Each new arc is split at the 0/2π
 * seam when needed, then merged with every span it touches, using the two SpanList binary searches
 * to find them. Events report each added segment, resets, and completion.
 */
using System;
using UnityEngine;

public struct Span {
    public float start;
    public float end;
    
    public Span(float start, float end) {
        this.start = start;
        this.end = end;
    }
    
    public float Size {
        get {
            return end - start;
        }
    }
    
    public override string ToString() {
        return string.Format("({0},{1})", start, end);
    }
}

public class SpanList : System.Collections.Generic.List<Span> {
    // FindLowerBound -
    // Find the index of the leftmost span the value can affect
    // E.g. => 
    // List<Span> = [(0, 1), (3, 4), (5f, 6f), (7, 9)]
    // FindLowerBound(2) = 1; FindLowerBound(8f) = 3; FindLowerBound(5.05f) = 2; FindLowerBound(1.6666) = 1 
    public int FindLowerBound(float value) {
        int l = 0;
        int r = Count - 1;
        while (l < r) {
            int mid = (l + r) / 2;
            if (this[mid].end == value) {
                return mid;
            }
            
            if (value > this[mid].end) {
                l = mid + 1;
            } else {
                r = mid - 1;
            }
        }
        
        // On an empty list both l and Count are 0, so 0 is returned and the new span is simply
        // inserted first.
        if (l == Count || this[l].end >= value) {
            return l;
        }
        
        return l + 1;
    }

    // FindUpperBound -
    // Find the index of the rightmost span the value can affect
    // E.g. =>
    // List<Span> = [(0, 1), (3, 4), (5f, 6f), (7, 9)]
    // FindUpperBound(2) = 1; FindUpperBound(15f) = 4; FindUpperBound(5.05f) = 3; FindUpperBound(0.123) = 1
    public int FindUpperBound(float value) {
        int l = 0;
        int r = Count - 1;
        while (l < r) {
            int mid = (l + r) / 2;

            if (value >= this[mid].start) {
                l = mid + 1;
            } else {
                r = mid - 1;
            }
        }
        
        if (l == Count || this[l].start > value) {
            return l;
        }
        
        return l + 1;
    }
}

public class LevelProgress {
    public event Action<float, float> OnProgress;
    public event Action OnReset;
    public event Action<int> OnComplete;
    
    /// <summary>
    /// Covered fraction of the circle, where 1 means the full 2π.
    /// </summary>
    public float TotalFillPercentage {
        get {
            return mTotalFill / (2*Mathf.PI);
        }
    }
    
    SpanList mSpans;
    float mTotalFill;
    
    public LevelProgress() {
        mSpans = new SpanList();
    }
    
    /// <summary>
    /// Keeps the given list itself, not a copy; it must already be sorted and non-overlapping for
    /// the binary searches in later merges to work.
    /// </summary>
    public LevelProgress(SpanList spanList) {
        mSpans = spanList;
        foreach (var span in mSpans) {
            mTotalFill += span.Size;
        }
    }
    
    public void Reset() {
        mSpans.Clear();
        mTotalFill = 0f;
        if (OnReset != null) {
            OnReset();
        }
    }
    
    public void AddSpan(float start, float end) {
        if (start == end) {
            return;
        }
        
        float intervalStart = Mathf.Min(start, end);
        float intervalEnd = Mathf.Max(start, end);
        
        // Arcs shorter than π are taken directly; longer ones go the other way round through 0.
        // Example: 0.5 to 6.0 differ by 5.5, more than π, so (6.0, 2π) and (0, 0.5) are added.
        if (Mathf.Abs(start - end) < Mathf.PI) {
            AddSpanSegment(intervalStart, intervalEnd);
        } else {
            AddSpanSegment(intervalEnd, 2 * Mathf.PI);
            AddSpanSegment(0, intervalStart);
        }
        
        // Completion means the merge left one span from 0 to at least 2π; the total is then set to
        // exactly 2π so the percentage reads 1.
        if (mSpans.Count == 1) {
            if (mSpans[0].start == 0 && mSpans[0].end >= 2*Mathf.PI) {
	            mTotalFill = 2 * Mathf.PI;
                if (OnComplete != null) {
                    OnComplete(ProfileState.CurrentLevel);
                }
            }
        }
    }

    private void AddSpanSegment(float start, float end) {
        if (start == end) {
            return;
        }
        
        int spanIndexStart = mSpans.FindLowerBound(start);
        int spanIndexEnd = mSpans.FindUpperBound(end);

        Span newSpan = new Span(start, end);
        // Spans from the lower index up to the upper index touch the new segment and are replaced
        // by one span covering them all. Example: with (0,1),(3,4), adding (0.5,3.5) gives indices
        // 0 and 2, so both go and (0,4) is inserted.
        int countToRemove = spanIndexEnd - spanIndexStart;
        
        if (countToRemove > 0) {
            newSpan.start = Mathf.Min(newSpan.start, mSpans[spanIndexStart].start);
            newSpan.end = Mathf.Max(newSpan.end, mSpans[spanIndexStart + countToRemove - 1].end);
        }
        
        // Subtracting removed sizes before adding the merged one keeps mTotalFill equal to the sum
        // of all span sizes.
        for (int i = spanIndexStart; i < spanIndexStart + countToRemove; ++i) {
            mTotalFill -= mSpans[i].Size;
        }
        mSpans.RemoveRange(spanIndexStart, countToRemove);
        

        mSpans.Insert(spanIndexStart, newSpan);
        mTotalFill += newSpan.Size;
        
        if (OnProgress != null) {
            OnProgress(start, end);
        }
    }
}
