/*
 * Lays out UI children in rows that wrap when the next child would cross the right padding edge,
 * then shifts each row horizontally to match the child alignment. CalculateLayout measures
 * preferred sizes, stores each child's top-left offset in _childPositions and reports the
 * resulting height as layout input. SetChildren then places children from those offsets. Children
 * lying outside the rect's height are flagged ignoreLayout with zero preferred size and remembered
 * in _hiddenElements, and the next horizontal input pass restores them before measuring again.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace CodeBase.UILogic.LayoutGroup
{
	[AddComponentMenu("Layout/Wrap Layout Group", 153)]
	public class WrapLayoutGroup : UnityEngine.UI.LayoutGroup
	{
		#region VARIABLES

		/// <summary>
		/// x is the gap between children in a row, y the gap between rows; SetProperty marks the
		/// layout dirty only when the value changes.
		/// </summary>
		[SerializeField] protected Vector2 _spacing = Vector2.zero;
		public Vector2 Spacing
		{
			get { return _spacing; }
			set { SetProperty(ref _spacing, value); }
		}

		[SerializeField] protected bool _controlChildSizeWidth = false;
		public bool ControlChildSizeWidth
		{
			get { return _controlChildSizeWidth; }
			set { SetProperty(ref _controlChildSizeWidth, value); }
		}

		[SerializeField] protected bool _controlChildSizeHeight = false;
		public bool ControlChildSizeHeight
		{
			get { return _controlChildSizeHeight; }
			set { SetProperty(ref _controlChildSizeHeight, value); }
		}

		[SerializeField] protected bool _useChildScale = false;
		public bool UseChildScale
		{
			get { return _useChildScale; }
			set { SetProperty(ref _useChildScale, value); }
		}

		[SerializeField] protected bool _childForceExpandWidth = false;
		public bool ChildForceExpandWidth
		{
			get { return _childForceExpandWidth; }
			set { SetProperty(ref _childForceExpandWidth, value); }
		}

		[SerializeField] protected bool _childForceExpandHeight = false;
		public bool ChildForceExpandHeight
		{
			get { return _childForceExpandHeight; }
			set { SetProperty(ref _childForceExpandHeight, value); }
		}

		/// <summary>
		/// Top of the last row plus its tallest child plus bottom padding, reported as both minimum
		/// and preferred height.
		/// </summary>
		float _calculatedHeight = 0;
		/// <summary>
		/// One offset per entry of rectChildren, in the same order, with x already shifted for row
		/// alignment.
		/// </summary>
		List<Vector2> _childPositions = new List<Vector2>();
		// Children this group hid for falling outside the rect.
		List<LayoutElement> _hiddenElements = new List<LayoutElement>();

		/// <summary>
		/// Can go negative when horizontal padding exceeds the rect width.
		/// </summary>
		private float AvailableWidth
		{
			get { return rectTransform.rect.width - padding.horizontal; }

		}
		#endregion

		protected WrapLayoutGroup()
		{
		}

		#region BEHAVIOR

		public override void CalculateLayoutInputHorizontal()
		{
			// Hidden children take part again, measured at their own size, so they come back
			// once the rect has room for them.
			foreach (LayoutElement hidden in _hiddenElements)
			{
				if (hidden != null)
				{
					hidden.ignoreLayout = false;
					hidden.preferredWidth = -1;
					hidden.preferredHeight = -1;
				}
			}
			_hiddenElements.Clear();
			// The base pass rebuilds rectChildren from children not marked ignoreLayout, so
			// restoring the flags first lets hidden children be counted again.
			base.CalculateLayoutInputHorizontal();
			CalculateLayout();
		}

		public override void CalculateLayoutInputVertical()
		{
			CalculateLayout();
			SetLayoutInputForAxis(_calculatedHeight, _calculatedHeight, -1, 1);
		}

		public override void SetLayoutHorizontal()
		{
			SetChildren();
		}

		public override void SetLayoutVertical()
		{
			SetChildren();
		}

		private void SetChildren()
		{
            // Children added or removed since the last calculation would misalign indices or
            // overrun _childPositions, so offsets are rebuilt first.
            if (_childPositions.Count != rectChildren.Count) {
                CalculateLayout();
            }
            

			for (int i = 0; i < rectChildren.Count; i++)
			{
				RectTransform child = rectChildren[i];
				Vector2 childPos = _childPositions[i];

				float childWidth = LayoutUtility.GetPreferredWidth(child);
				float childHeight = LayoutUtility.GetPreferredHeight(child);

				if (_controlChildSizeWidth)
				{
					// The cap is an equal share across all children, not per row: 300 available
					// with 3 children caps each at 100, and force expand sets exactly 100.
					childWidth = Mathf.Clamp(childWidth, 0, AvailableWidth / rectChildren.Count);
					if (_childForceExpandWidth)
						childWidth = AvailableWidth / rectChildren.Count;
				}

				if (_controlChildSizeHeight)
				{
					// Force expand divides the rect height among all children, e.g. 200 tall with
					// 4 children gives 50 each.
					childHeight = Mathf.Clamp(childHeight, 0, rectTransform.rect.height);
					if (_childForceExpandHeight)
						childHeight = rectTransform.rect.height / rectChildren.Count;
				}

				// Scale is applied after clamping, so a scaled child can exceed the cap.
				if (_useChildScale)
				{
					childWidth *= child.localScale.x;
					childHeight *= child.localScale.y;
				}

				// A child counts as visible when any part of it overlaps the rect's height; others
				// are excluded from layout and given zero preferred size until the next pass.
				bool fitsInRect = ((childPos.y + childHeight) > 0 && childPos.y < rectTransform.rect.height);
				// y grows downward from the top: with height 100, a child at y 90 and 30 tall
				// overlaps, while one at y 100 does not.
				LayoutElement element = child.GetComponent<LayoutElement>();
				if (!element)
				{
					// The LayoutElement stays on the child so its flag and preferred size can be
					// driven by this group.
					element = child.gameObject.AddComponent<LayoutElement>();
				}
				element.ignoreLayout = !fitsInRect;
				if (fitsInRect)
				{
					SetChildAlongAxis(child, 0, childPos.x, childWidth);
					SetChildAlongAxis(child, 1, childPos.y, childHeight);

					// -1 leaves the preferred size unset, so the child's own layout components
					// decide it again.
					element.preferredWidth = _controlChildSizeWidth ? childWidth : -1;
					element.preferredHeight = _controlChildSizeHeight ? childHeight : -1;
				}
				else
				{
					element.preferredWidth = 0;
					element.preferredHeight = 0;
					// Remembered so the next CalculateLayoutInputHorizontal can bring it back.
					_hiddenElements.Add(element);
				}
			}
		}

		private void CalculateLayout()
		{
			_childPositions.Clear();

			float xPos = padding.left;
			float yPos = padding.top;
			float tallestChild = 0;
			List<int> rowStartIndices = new List<int>();
			List<int> rowEndIndices = new List<int>();
			List<float> rowTotalWidths = new List<float>();
			List<float> rowTotalHeights = new List<float>();

			int count = rectChildren.Count;
			int rowStartIndex = 0;
			float rowTotalWidth = 0;
			
			for (int i = 0; i < count; i++)
			{
				RectTransform child = rectChildren[i];
				float childWidth = LayoutUtility.GetPreferredWidth(child);
				float childHeight = LayoutUtility.GetPreferredHeight(child);

				if (_useChildScale)
				{
					childWidth *= child.localScale.x;
					childHeight *= child.localScale.y;
				}

				// The second test keeps at least one child per row, so an overly wide child sits
				// alone instead of wrapping forever. With width 200, padding 10 each side, xPos
				// 130 and a child 70 wide, 130+70+10=210 exceeds 200 and wraps.
				if (xPos + childWidth + padding.right > rectTransform.rect.width && xPos > padding.left)
				{
					rowStartIndices.Add(rowStartIndex);
					rowEndIndices.Add(i - 1);
					// Spacing is added after every child, so the trailing gap is removed.
					rowTotalWidths.Add(rowTotalWidth - _spacing.x);
					rowTotalHeights.Add(tallestChild);
					xPos = padding.left;
					yPos += tallestChild + _spacing.y;
					tallestChild = 0;
					rowTotalWidth = 0;
					rowStartIndex = i;
				}

				_childPositions.Add(new Vector2(xPos, yPos));
				xPos += childWidth + _spacing.x;
				rowTotalWidth += childWidth + _spacing.x;
				tallestChild = Mathf.Max(tallestChild, childHeight);

			}
			// Closes the final row; with zero children 0 < 0 fails and no rows are recorded.
			if (rowStartIndex < count)
			{
				rowStartIndices.Add(rowStartIndex);
				rowEndIndices.Add(count - 1);
				rowTotalWidths.Add(rowTotalWidth - _spacing.x);
				rowTotalHeights.Add(tallestChild);
			}

			for (int i = 0; i < rowStartIndices.Count; i++)
			{
				int rowStart = rowStartIndices[i];
				int rowEnd = rowEndIndices[i];
				float rowWidth = rowTotalWidths[i];
				float emptySpace = 0.0f;

				switch (m_ChildAlignment)
				{
					case TextAnchor.UpperCenter:
					case TextAnchor.MiddleCenter:
					case TextAnchor.LowerCenter:
						// With 300 available and a row 200 wide, the row starts at
						// padding.left+50.
						emptySpace = padding.left + (AvailableWidth - rowWidth) / 2;
						break;
					case TextAnchor.UpperRight:
					case TextAnchor.MiddleRight:
					case TextAnchor.LowerRight:
						emptySpace = padding.left + (AvailableWidth - rowWidth);
						break;
					default:
						emptySpace = padding.left;
						break;
				}
				for (int j = rowStart; j <= rowEnd; j++)
				{
					Vector2 currPos = _childPositions[j];
					// Positions were recorded from padding.left, so that is replaced by the
					// alignment offset.
					_childPositions[j] = new Vector2(currPos.x - padding.left + emptySpace, currPos.y);
				}
			}

			   // With no children this is just top plus bottom padding.
			   _calculatedHeight = yPos + tallestChild + padding.bottom;

			// The current width is reported as minimum and preferred, so the group never asks for
			// a width of its own.
			SetLayoutInputForAxis(rectTransform.rect.width, rectTransform.rect.width, -1, 0);
			SetLayoutInputForAxis(_calculatedHeight, _calculatedHeight, -1, 1);
		}
		#endregion

	}
}
