/*
 * Turns document groups whose members are all in the input into single nesting objects. For each
 * grouped input object, SortGroups picks the group with the most members. AddGroupObject then
 * builds one object per distinct group, bounded by the group's largest closed curve. UsedGuids is
 * filled as groups are taken, so when two groups share a member, the one built first keeps it and
 * the other is skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CurveHelpers;
using RhinoNestKernel.Nesting;

using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino;

namespace RhinoNestKernel.Curves {
    public sealed class GroupSorter {
        public List<RhinoNestObject> GroupObjects;
        public HashSet<Guid> UsedGuids;
        private HashSet<Guid> _inputIds;

        public GroupSorter(IEnumerable<Guid> inputIds) {
            _inputIds = new HashSet<Guid>(inputIds);
            GroupObjects = new List<RhinoNestObject>();
        }

        public bool SortGroups() {

            UsedGuids = new HashSet<Guid>();

            HashSet<int> groups = new HashSet<int>();

            foreach (var id in _inputIds) {

                if (!UsedGuids.Contains(id)) {

                    RhinoObject rhObj = RhinoDoc.ActiveDoc.Objects.Find(id);

                    if (rhObj.GroupCount != 0) {

                        int largestCount = 0, largestGroup = -1;
                        var groupList = rhObj.Attributes.GetGroupList();

                        // Ties keep the earlier group, since only a strictly larger count replaces
                        // it. largestGroup stays -1 when every group reports zero objects.
                        foreach (var n in groupList) {
                            int groupObjCount = RhinoDoc.ActiveDoc.Groups.GroupObjectCount(n);

                            if (groupObjCount > largestCount) {
                                largestCount = groupObjCount;
                                largestGroup = n;
                            }
                        }

                        if (largestGroup != -1) {
                            groups.Add(largestGroup);
                        }
                    }
                }
            }

            foreach (var group in groups) {
                AddGroupObject(group);
            }

            return this.GroupObjects.Count > 0;
        }

        private void AddGroupObject(int groupIndex) {

            var members = RhinoDoc.ActiveDoc.Objects.FindByGroup(groupIndex);
            int selectedCount = members.Count(member => _inputIds.Contains(member.Id));

            // A group is used only when every one of its members is in the input, and none of
            // them is already in the part of another group.
            if (members.Length != selectedCount || members.Any(member => UsedGuids.Contains(member.Id))) {
                return;
            }

            List<Guid> otherMemberIds = new List<Guid>();
            List<Tuple<Guid, Curve, double>> closedCurves = new List<Tuple<Guid, Curve, double>>();

            foreach (var item in members) {
                if (item.ObjectType != ObjectType.Curve) {
                    otherMemberIds.Add(item.Id);

                } else {

                    var curve = item.Geometry as Curve;

                    if (curve.IsClosed) {
                        closedCurves.Add(new Tuple<Guid, Curve, double>(item.Id, curve, curve.GetBoundingBox(true).Diagonal.SquareLength));
                    } else {
                        otherMemberIds.Add(item.Id);
                    }
                }
            }

            // Sorts largest first by the squared diagonal of each curve's tight bounding box. For
            // a rectangle with diagonal 10 (key 100), a circle with diagonal 4 (key 16) and a
            // text, the rectangle comes first.
            closedCurves.Sort(new AreaComparer());

            // Each member lands in exactly one of the two lists, so with no closed curve this
            // returns. closedCurves[0] below depends on that.
            if (closedCurves.Count == 0)
                if (otherMemberIds.Count == members.Length)
                    return;

            // The boundary id comes first, then every other member, smaller closed curves
            // included. In the example, ids is rectangle, circle, text.
            var ids = new List<Guid>();

            ids.Add(closedCurves[0].Item1);

            foreach (var item in members) {
                UsedGuids.Add(item.Id);

                if (item.Id != closedCurves[0].Item1) {
                    ids.Add(item.Id);
                }
            }

            for (int n = 1; n < closedCurves.Count; n++) {
                UsedGuids.Add(closedCurves[n].Item1);
            }

            GroupObjects.Add(new RhinoNestObject(closedCurves[0].Item2, ids, null) { IsGroup = true });
        }

        private class AreaComparer : IComparer<Tuple<Guid, Curve, double>> {
            /// <summary>
            /// Returns 1 when x has the smaller key, which places larger keys first.
            /// </summary>
            public int Compare(Tuple<Guid, Curve, double> x, Tuple<Guid, Curve, double> y) {
                if (x.Item3 < y.Item3)
                    return 1;
                else if (x.Item3 > y.Item3)
                    return -1;
                else
                    return 0;
            }
        }
    }
}
