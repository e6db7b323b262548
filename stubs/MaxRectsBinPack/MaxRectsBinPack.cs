// Small working replacement for the MaxRectsBinPack rectangle packer used by ConstellationKeeper.
// MaxRects algorithm: keeps a list of maximal free rectangles, places items by best short side fit,
// splits the free rectangles hit by each placement and prunes those contained in another.

using System.Collections.Generic;
using UnityEngine;

public class MaxRectsBinPack
{
	public enum FreeRectChoiceHeuristic
	{
		RectBestShortSideFit
	}

	struct Box
	{
		public int x, y, w, h;

		public Box (int x, int y, int w, int h)
		{
			this.x = x;
			this.y = y;
			this.w = w;
			this.h = h;
		}
	}

	bool allowRotations;
	List<Box> free = new List<Box> ();

	public MaxRectsBinPack (int width, int height, bool rotations)
	{
		allowRotations = rotations;
		if (width > 0 && height > 0)
			free.Add (new Box (0, 0, width, height));
	}

	public Rect Insert (int width, int height, FreeRectChoiceHeuristic method)
	{
		if (width <= 0 || height <= 0)
			return new Rect (0, 0, 0, 0);

		Box best = new Box ();
		bool found = false;
		int bestShort = int.MaxValue;
		int bestLong = int.MaxValue;

		foreach (Box f in free) {
			for (int turn = 0; turn < (allowRotations ? 2 : 1); turn++) {
				int w = turn == 0 ? width : height;
				int h = turn == 0 ? height : width;
				if (w > f.w || h > f.h)
					continue;
				int leftX = f.w - w;
				int leftY = f.h - h;
				int shortSide = System.Math.Min (leftX, leftY);
				int longSide = System.Math.Max (leftX, leftY);
				if (shortSide < bestShort || (shortSide == bestShort && longSide < bestLong)) {
					best = new Box (f.x, f.y, w, h);
					bestShort = shortSide;
					bestLong = longSide;
					found = true;
				}
			}
		}

		if (!found)
			return new Rect (0, 0, 0, 0);

		Place (best);
		return new Rect (best.x, best.y, best.w, best.h);
	}

	void Place (Box used)
	{
		List<Box> next = new List<Box> ();
		foreach (Box f in free) {
			if (used.x >= f.x + f.w || used.x + used.w <= f.x || used.y >= f.y + f.h || used.y + used.h <= f.y) {
				next.Add (f);
				continue;
			}
			// Left, right, bottom and top parts of f that remain free.
			if (used.x > f.x)
				next.Add (new Box (f.x, f.y, used.x - f.x, f.h));
			if (used.x + used.w < f.x + f.w)
				next.Add (new Box (used.x + used.w, f.y, f.x + f.w - (used.x + used.w), f.h));
			if (used.y > f.y)
				next.Add (new Box (f.x, f.y, f.w, used.y - f.y));
			if (used.y + used.h < f.y + f.h)
				next.Add (new Box (f.x, used.y + used.h, f.w, f.y + f.h - (used.y + used.h)));
		}

		// Prune free rects contained in another (keep one of any identical pair).
		free.Clear ();
		for (int i = 0; i < next.Count; i++) {
			bool redundant = false;
			for (int j = 0; j < next.Count && !redundant; j++) {
				if (i == j || !Contains (next[j], next[i]))
					continue;
				redundant = !Contains (next[i], next[j]) || j < i;
			}
			if (!redundant)
				free.Add (next[i]);
		}
	}

	static bool Contains (Box outer, Box inner)
	{
		return inner.x >= outer.x && inner.y >= outer.y
			&& inner.x + inner.w <= outer.x + outer.w
			&& inner.y + inner.h <= outer.y + outer.h;
	}
}
