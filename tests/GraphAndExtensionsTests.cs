/*
 * Unit tests, run without a scene, for the Connectome site graph and for collection, vector,
 * colour, numeric and HistoryStack helpers. Random helpers are seeded through
 * UnityEngine.Random.InitState or a fixed Connectome seed so runs repeat, and coverage is shown by
 * sampling many times and comparing the set of results seen. Connectome is checked both through
 * the whole Populate pipeline and through its static geometry helpers on small hand-made inputs.
 */
using System.Collections.Generic;
using System.Linq;
using quicken;
using UnityEngine;
using Xunit;

namespace quicken.Tests
{
    public class GraphAndExtensionsTests
    {
        static Vector2 V(float x, float y) => new Vector2(x, y);

        /// <summary>
        /// Edges sharing a site meet there by construction, so they are ruled out before
        /// IsIntersecting is asked; a T-junction counts as intersecting.
        /// </summary>
        static bool Crosses(Vector2 a, Vector2 b, Vector2 x, Vector2 y) =>
            !(a == x || a == y || b == x || b == y) && Connectome.IsIntersecting(a, b, x, y);

        // ---------- Connectome ----------

        [Fact]
        public void Populate_FixedSeed_BuildsSymmetricReproducibleGraph_AndCanDropCrossings()
        {
            // The fixed seed makes the sites repeatable, and the second graph below relies on this
            // to compare positions site by site.
            var c = new Connectome { seed = 42, count = 16, siteRadiusMin = 1f, siteRadiusMax = 4f };
            c.Populate();

            Assert.Equal(16, c.GetCount());
            Assert.True(c.isPopulated);
            for (int i = 0; i < 16; i++)
            {
                Assert.InRange(c.GetRadius(i), 1f, 4f);
                // GetNeighbours must give exactly the connected indices, ascending, with i itself
                // left out.
                var expected = Enumerable.Range(0, 16).Where(x => x != i && c.IsConnected(i, x)).ToList();
                Assert.Equal(expected, c.GetNeighbours(i));
                Assert.NotEmpty(c.GetNeighbours(i));
                for (int j = 0; j < 16; j++)
                    Assert.Equal(c.IsConnected(i, j), c.IsConnected(j, i));
            }
            // An out-of-range index gives false rather than throwing.
            Assert.False(c.IsConnected(-1, 0));
            foreach (var e in c.GetEdges())
                Assert.True(c.IsConnected(e.x, e.y));

            // Self-loops are dropped before crossings are sought; at least one crossing pair must
            // exist, so the crossing-free graph has something to remove.
            var kept = c.GetEdges().Where(e => e.x != e.y).ToList();
            Assert.Contains(kept, e => kept.Any(f => Crosses(c.GetPosition(e.x), c.GetPosition(e.y), c.GetPosition(f.x), c.GetPosition(f.y))));

            // Same seed, crossings removed: identical sites, a strict subset of edges, none crossing.
            var d = new Connectome { seed = 42, count = 16, edgesCanCrossEdges = false };
            d.Populate();
            for (int i = 0; i < 16; i++)
                Assert.Equal(c.GetPosition(i), d.GetPosition(i));
            var left = d.GetEdges().Where(e => e.x != e.y).ToList();
            // Fewer edges, each one also present in c, shows that removal only deletes edges and
            // never adds any.
            Assert.True(left.Count < kept.Count);
            Assert.All(left, e => Assert.Contains(e, kept));
            foreach (var e in left)
                foreach (var f in left)
                    Assert.False(Crosses(d.GetPosition(e.x), d.GetPosition(e.y), d.GetPosition(f.x), d.GetPosition(f.y)), $"{e} crosses {f}");

            // Populated again without edges and with more sites: no links, none left from before.
            d.edges = false;
            d.count = 20;
            d.Populate();
            Assert.Empty(d.GetNeighbours(19));
            Assert.Empty(d.GetEdges());
        }

        [Fact]
        public void IsIntersecting_CrossingTouchingParallelAndApart()
        {
            // Crossing, in both segment orders (both signs of the determinant).
            Assert.True(Connectome.IsIntersecting(V(0, 0), V(2, 2), V(0, 2), V(2, 0)));
            Assert.True(Connectome.IsIntersecting(V(0, 2), V(2, 0), V(0, 0), V(2, 2)));
            // T-junction: one segment's end touches the other's middle.
            Assert.True(Connectome.IsIntersecting(V(0, 0), V(2, 0), V(1, 0), V(1, 1)));
            Assert.True(Connectome.IsIntersecting(V(1, 1), V(1, 0), V(0, 0), V(2, 0)));
            // Parallel and collinear-overlapping count as not intersecting.
            Assert.False(Connectome.IsIntersecting(V(0, 0), V(2, 0), V(0, 1), V(2, 1)));
            Assert.False(Connectome.IsIntersecting(V(0, 0), V(2, 0), V(1, 0), V(3, 0)));
            // Lines meet, but beyond the end of one or the other segment.
            Assert.False(Connectome.IsIntersecting(V(0, 0), V(1, 1), V(3, 0), V(2, 1)));
            // The lines meet at (2,0), but the vertical segment only spans y 1 to 3.
            Assert.False(Connectome.IsIntersecting(V(0, 0), V(4, 0), V(2, 1), V(2, 3)));
        }

        [Fact]
        public void IsCrossingSite_TrueOnlyWhenCircleBoundaryMeetsSegment()
        {
            Assert.True(Connectome.IsCrossingSite(V(5, 0), 1f, V(0, 0), V(10, 0)));   // horizontal through
            Assert.True(Connectome.IsCrossingSite(V(0, 5), 1f, V(0, 0), V(0, 10)));   // vertical through
            Assert.True(Connectome.IsCrossingSite(V(5, 5), 1f, V(0, 0), V(10, 10)));  // diagonal through
            Assert.False(Connectome.IsCrossingSite(V(5, 3), 1f, V(0, 0), V(10, 0)));  // passes beside
            Assert.False(Connectome.IsCrossingSite(V(15, 0), 1f, V(0, 0), V(10, 0))); // line hits, segment stops short
            Assert.False(Connectome.IsCrossingSite(V(5, 0), 10f, V(4, 0), V(6, 0)));  // wholly inside
            // A circle centred on the middle of the link (0,0)-(5,6) plainly crosses it.
            Assert.True(Connectome.IsCrossingSite(V(2.5f, 3f), 0.5f, V(0, 0), V(5, 6)));
        }

        [Fact]
        public void ConnectomeByNeighbours_LinksEachSiteToItsNearestOtherSite_NotToItself()
        {
            var p = new[] { V(0, 0), V(1, 0), V(3, 0), V(7, 0) };
            // With 1 as the last argument each site is linked to its nearest other site; for site
            // 2 at x = 3 that is site 1 (distance 2) rather than site 3 (distance 4). The link may
            // be stored either way round, so both cells are checked.
            var c = Connectome.ConnectomeByNeighbours(p, Connectome.DistanceMap(p), 1);
            int[] nearest = { 1, 0, 1, 2 };
            for (int i = 0; i < p.Length; i++)
            {
                Assert.False(c[i, i], $"site {i} linked to itself");
                Assert.True(c[i, nearest[i]] || c[nearest[i], i], $"site {i} not linked to nearest {nearest[i]}");
            }
        }

        [Fact]
        public void RemoveCrossingEdges_Matrix_KeepsLinkCrossedOnlyByAnUnlinkedPair()
        {
            // Only 0-1 is linked; 2-3 is a shorter segment between unlinked sites.
            var sites = new[] { V(0, 0), V(10, 0), V(5, -1), V(5, 1) };
            // Segment 2-3 from (5,-1) to (5,1) crosses 0-1 at (5,0), but c[2,3] is false, so it is
            // no edge and 0-1 must remain.
            var c = new bool[4, 4];
            c[0, 1] = true;
            Connectome.RemoveCrossingEdges(sites, c);
            Assert.True(c[0, 1]);
        }

        // ---------- CollectionExtensions ----------

        [Fact]
        public void RandomPicksCoverEveryItem_FilterAndSwap()
        {
            // With a fixed seed the 300 draws are the same on every run.
            UnityEngine.Random.InitState(7);
            var arr = new[] { "a", "b", "c" };
            var list = new List<string>(arr);
            var set = new HashSet<string>(arr);
            var seenArr = new HashSet<string>(); var seenList = new HashSet<string>(); var seenSet = new HashSet<string>();
            for (int i = 0; i < 300; i++)
            {
                seenArr.Add(arr.GetRandomElement());
                seenList.Add(list.GetRandomElement());
                seenSet.Add(set.GetRandomElement());
                Assert.InRange(arr.GetRandomIndex(), 0, 2);
            }
            Assert.Equal(set, seenArr);
            Assert.Equal(set, seenList);
            Assert.Equal(set, seenSet);
            // An empty array or list gives null, the default for string, instead of throwing.
            Assert.Null(new string[0].GetRandomElement());
            Assert.Null(new List<string>().GetRandomElement());

            // This overload returns a new list of matches in source order.
            Assert.Equal(new List<int> { 2, 4, 6 }, new[] { 1, 2, 3, 4, 5, 6 }.Filter(x => x % 2 == 0));
            list.Swap(0, 2);
            Assert.Equal(new[] { "c", "b", "a" }, list);
        }

        [Fact]
        public void WeightedPicks_NeverChooseZeroWeightItems()
        {
            // Weights 0, 1, 0, 2: across 400 draws only items 1 and 3 may appear, for the element
            // pickers and for WeightedIndex on the raw weights alike.
            UnityEngine.Random.InitState(11);
            var items = new[] { "zero", "one", "mid0", "two" };
            int[] weights = { 0, 1, 0, 2 };
            // The getter finds an item's weight through its position in items, so item names must
            // be unique.
            CollectionExtensions.WeightGetter<string> w = s => weights[System.Array.IndexOf(items, s)];
            var picked = new HashSet<string>();
            var pickedIdx = new HashSet<int>();
            for (int i = 0; i < 400; i++)
            {
                picked.Add(items.GetWeightedRandomElement(w));
                picked.Add(new List<string>(items).GetWeightedRandomElement(w));
                pickedIdx.Add(weights.WeightedIndex());
            }
            Assert.Equal(new HashSet<string> { "one", "two" }, picked);
            Assert.Equal(new HashSet<int> { 1, 3 }, pickedIdx);
        }

        [Fact]
        public void Shuffle_YieldsEveryPermutation()
        {
            UnityEngine.Random.InitState(3);
            var seen = new HashSet<string>();
            // 600 seeded shuffles of three items must produce all 3! = 6 orders and always keep
            // the same elements.
            for (int i = 0; i < 600; i++)
            {
                var l = new List<int> { 0, 1, 2 };
                l.Shuffle();
                Assert.Equal(new[] { 0, 1, 2 }, l.OrderBy(x => x));
                seen.Add(string.Join("", l));
            }
            Assert.Equal(6, seen.Count);
        }

        [Fact]
        public void FilterIntoArray_StopsWhenFull_LeavesUnwrittenSlots()
        {
            var full = new int[2];
            // Returns how many it wrote and stops once the array is full: the evens are 2, 4, 6,
            // but with room for two only 2 and 4 are written.
            Assert.Equal(2, new[] { 1, 2, 3, 4, 5, 6 }.Filter(full, x => x % 2 == 0));
            Assert.Equal(new[] { 2, 4 }, full);

            var roomy = new[] { -1, -1, -1, -1 };
            Assert.Equal(2, new[] { 1, 2, 3, 4, 5 }.Filter(roomy, x => x > 3));
            // Only two items exceed 3, so the last two slots keep their earlier -1.
            Assert.Equal(new[] { 4, 5, -1, -1 }, roomy);

            // A zero-length target gives 0 with nothing written.
            Assert.Equal(0, new[] { 1, 2 }.Filter(new int[0], x => true));
        }

        [Fact]
        public void NthOrderStatistic_EqualsSortedValueForEveryRank()
        {
            // Duplicates test ranks that land on tied values: sorted the data is
            // 0,1,2,3,3,5,7,8,9,9, so ranks 3 and 4 both give 3.
            int[] data = { 5, 1, 9, 3, 3, 7, 0, 9, 2, 8 };
            var sorted = data.OrderBy(x => x).ToArray();
            for (int n = 0; n < data.Length; n++)
            {
                // Each call gets a fresh copy of data, so no call sees another's changes to the
                // list; the second call passes its own System.Random.
                Assert.Equal(sorted[n], new List<int>(data).NthOrderStatistic(n));
                Assert.Equal(sorted[n], new List<int>(data).NthOrderStatistic(n, new System.Random(n)));
            }
            Assert.Equal(4, new List<int> { 4 }.NthOrderStatistic(0));
        }

        // ---------- Vector / Color / Numeric extensions ----------

        [Fact]
        public void CircleSnapDirectionHueAndColorMath()
        {
            // Index 1 of 4 points along +x, and index 2 along -y, since CirclePosition gives
            // (10,10) + 3 × (0,-1) = (10,7).
            var east = VectorExtensions.CircleDirection(1, 4);
            Assert.Equal(1f, east.x, 5); Assert.Equal(0f, east.y, 5);
            var p = VectorExtensions.CirclePosition(2, 4, V(10, 10), 3f);
            Assert.Equal(10f, p.x, 4); Assert.Equal(7f, p.y, 4);

            // (0.8, 0.6) lies about 37° from +x and snaps to the 45° diagonal (√½, √½); the zero
            // vector stays zero.
            var d = V(0.8f, 0.6f).SnapDirection();
            Assert.Equal(0.70710677f, d.x, 5); Assert.Equal(0.70710677f, d.y, 5);
            Assert.Equal(Vector2.zero, Vector2.zero.SnapDirection());
            // Each component rounds to the nearest multiple of 0.25: 0.7 → 0.75, -0.6 → -0.5, 1.1
            // → 1.0.
            Assert.Equal(new Vector3(0.75f, -0.5f, 1f), new Vector3(0.7f, -0.6f, 1.1f).Snap(0.25f));

            // A hue of one third, 120°, turns pure red into pure green.
            var green = Color.red.Hue(1f / 3f);
            Assert.Equal(0f, green.r, 4); Assert.Equal(1f, green.g, 4); Assert.Equal(0f, green.b, 4);
            // Scales r, g and b but leaves alpha, and does not clamp: 0.6 × 2 gives 1.2.
            var m = new Color(0.2f, 0.4f, 0.6f, 0.5f).Multiply(2f);
            Assert.Equal(0.4f, m.r, 5); Assert.Equal(1.2f, m.b, 5); Assert.Equal(0.5f, m.a);
            // Zero ranges must leave the colour unchanged to four decimals.
            var same = new Color(0.2f, 0.4f, 0.6f, 1f).Deviate(0, 0, 0);
            Assert.Equal(0.2f, same.r, 4); Assert.Equal(0.4f, same.g, 4); Assert.Equal(0.6f, same.b, 4);
        }

        [Fact]
        public void Mod_IsNeverNegative_AndSnapRoundsToNearestStep()
        {
            // Results stay in [0, 4): -1 gives 3 where C#'s % would give -1, -9 gives 3 and -8
            // gives 0.
            Assert.Equal(3, NumericExtensions.Mod(-1, 4));
            Assert.Equal(0, NumericExtensions.Mod(-8, 4));
            Assert.Equal(3, NumericExtensions.Mod(-9, 4));
            Assert.Equal(3, NumericExtensions.Mod(7, 4));
            // Rounds to the nearest step alike for negatives: 0.7 is 0.05 from 0.75 but 0.2 from
            // 0.5; 0.6 goes to 0.5; a step of 0 returns the value unchanged.
            Assert.Equal(0.75f, 0.7f.Snap(0.25f));
            Assert.Equal(-0.75f, (-0.7f).Snap(0.25f));
            Assert.Equal(0.5f, 0.6f.Snap(0.25f));
            Assert.Equal(1.3f, 1.3f.Snap(0f));
        }

        [Fact]
        public void Deviate_StaysWithinItsBounds()
        {
            UnityEngine.Random.InitState(5);
            var v = new Vector3(3f, 0f, 4f);
            for (int i = 0; i < 200; i++)
            {
                // Deviate(0.2) must stay within ±20% of 100.
                Assert.InRange(100f.Deviate(0.2f), 80f, 120f);
                // A length of 5 with 0.5 gives lengths from 2.5 to 7.5, a factor of 1 ± 0.5, with
                // 1e-4 allowed for float error.
                Assert.InRange(v.DeviateMagnitude(0.5f).magnitude, 2.5f - 1e-4f, 7.5f + 1e-4f);
                // Per-axis fractions: x 10 ± 10%, y -10 ± 50%, and a 0 component stays 0 whatever
                // its fraction.
                var dv = new Vector3(10f, -10f, 0f).Deviate(new Vector3(0.1f, 0.5f, 1f));
                Assert.InRange(dv.x, 9f, 11f); Assert.InRange(dv.y, -15f, -5f); Assert.Equal(0f, dv.z);
                // The rotation keeps length 5 and turns by at most 30°, with 0.01° allowed for
                // rounding.
                var rot = v.DeviateAngle(30f);
                Assert.Equal(5f, rot.magnitude, 3);
                Assert.True(Vector3.Angle(v, rot) <= 30.01f);
                Assert.Equal(5f, V(3, 4).DeviateAngle(0.5f).magnitude, 3);
            }
        }

        // ---------- HistoryStack ----------

        [Fact]
        public void HistoryStack_PushPeekPop_IsLastInFirstOut()
        {
            var h = new HistoryStack<string>(5);
            h.Push("a"); h.Push("b"); h.Push("c");
            Assert.Equal("c", h.Peek());
            Assert.Equal(3, h.Count);
            Assert.Equal("c", h.Pop());
            Assert.Equal("b", h.Pop());
            // Pushing after pops puts d on top of a, and c and b do not come back.
            h.Push("d");
            Assert.Equal("d", h.Pop());
            Assert.Equal("a", h.Pop());
            Assert.Equal(0, h.Count);
        }

        [Fact]
        public void HistoryStack_AtCapacity_DropsOldest_AndPopOnEmptyGivesDefault()
        {
            var h = new HistoryStack<int>(3);
            // At capacity 3, pushing 1 to 5 drops 1 and 2, so the newest three pop as 5, 4, 3.
            for (int i = 1; i <= 5; i++) h.Push(i);
            Assert.Equal(3, h.Count);
            Assert.Equal(new[] { 5, 4, 3 }, new[] { h.Pop(), h.Pop(), h.Pop() });
            // Pop on an empty stack returns default(int), 0, and leaves Count at 0, while Peek
            // throws NullReferenceException.
            Assert.Equal(0, h.Pop());
            Assert.Equal(0, h.Count);
            Assert.Throws<System.NullReferenceException>(() => h.Peek());
        }
    }
}
