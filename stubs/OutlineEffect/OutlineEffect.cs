// Stand-in for the cakeslice outline effect (asset): OutlineEffect keeps the set of outlines it draws.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace cakeslice
{
    public class OutlineEffect : MonoBehaviour
    {
        readonly HashSet<Outline> _outlines = new HashSet<Outline>();

        public void AddOutline(Outline outline) => _outlines.Add(outline);

        public void RemoveOutline(Outline outline) => _outlines.Remove(outline);

        public override string Describe() => "outlines=" + _outlines.Count(o => o != null);
    }

    public class Outline : MonoBehaviour
    {
        public int color;

        public override string Describe() => "outline color=" + color + (enabled ? "" : " off");
    }
}
