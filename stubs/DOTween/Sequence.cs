// Stand-in for DOTween's Sequence: a timeline of nested tweens driven by the sequence's own time.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public double start, lastLocal = -1;
            public Tween tween;
        }

        readonly List<Item> items = new List<Item>();   // ordered by start time
        double lastPos;

        internal Sequence() : base(Ease.Linear) { }

        internal void Add(double at, Tween t)
        {
            if (started || t == null || t == this || !t.active || t.started || t.sequenceParent != null) return;
            t.sequenceParent = this;
            int i = items.Count;
            while (i > 0 && items[i - 1].start > at) i--;
            items.Insert(i, new Item { start = at, tween = t });
            LastInsert = at;
            double end = 0;
            foreach (Item it in items) end = Math.Max(end, it.start + it.tween.FullDuration());
            duration = (float)end;
        }

        internal double LastInsert { get; private set; } // where the last added tween starts (for Join)

        internal override void Startup() { }

        // Nested tweens are moved only when their local time changes: in start order going forward,
        // in reverse going back, so the tween that owns a value at this time writes it last.
        internal override void Apply(double t)
        {
            double pos = duration > 0 ? EasedFraction(t) * (double)duration : 0;
            bool forward = pos >= lastPos;
            lastPos = pos;
            for (int n = 0; n < items.Count; n++)
            {
                Item it = items[forward ? n : items.Count - 1 - n];
                if (!it.tween.active) continue;
                double local = Math.Max(0, Math.Min(pos - it.start, it.tween.FullDuration()));
                if (local == it.lastLocal || (!it.tween.started && local <= 0)) continue;
                it.lastLocal = local;
                it.tween.GotoTime(local);
            }
        }

        internal override void DoKill()
        {
            base.DoKill();
            foreach (Item it in items) it.tween.DoKill();
        }
    }
}
