// Stand-in for the FastLineRenderer plug-in (DigitalRuby.FastLineRenderer), a line renderer that is
// not rebuilt: it draws nothing and keeps what it is given. Each line is a segment from Start to End
// with a radius; AddStartCapOnly adds a cap segment, AppendLine continues the polyline from the last
// point to Start and adds a cap there, and ChangePositionModified rewrites a segment by index.

using System.Collections.Generic;
using UnityEngine;

namespace DigitalRuby.FastLineRenderer
{
	public class FastLineRendererProperties
	{
		public Color32 Color;
		public Vector3 Start;
		public Vector3 End;
		public float Radius;
		public float GlowWidthMultiplier;
		public float GlowIntensityMultiplier;
	}

	public class FastLineRenderer : MonoBehaviour
	{
		public struct Segment
		{
			public Vector3 start, end;
			public float radius;
		}

		public List<Segment> segments = new List<Segment> ();
		public Color32 TintColor;
		public Color32 GlowColor;
		public float GlowIntensityMultiplier = 1;
		public int SortOrderInLayer;
		public float StartCapScale = 1;
		public lineFade lineFade;

		public void AddStartCapOnly (FastLineRendererProperties props, bool startCap, bool endCap)
		{
			segments.Add (new Segment { start = props.Start, end = props.End, radius = props.Radius });
		}

		public void AppendLine (FastLineRendererProperties props)
		{
			Vector3 from = segments.Count > 0 ? segments [segments.Count - 1].start : props.Start;
			segments.Add (new Segment { start = from, end = props.Start, radius = props.Radius });
			segments.Add (new Segment { start = props.Start, end = props.Start, radius = props.Radius * StartCapScale });
		}

		public void ChangePositionModified (int index, Vector3 start, Vector3 end, float radius)
		{
			segments [index] = new Segment { start = start, end = end, radius = radius };
		}

		public void UpdateMaterial ()
		{
		}

		public void Apply ()
		{
		}
	}
}
