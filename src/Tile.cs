/*
 * A sliding-puzzle tile that shows a numbered sprite and moves along a grid whose step is
 * SkipSize, wrapping at the board edge. Board calls Deploy first, then SetPosition, and routes
 * drags through SetDragAnchor, StartDrag and then repeated Drag calls. The board sizes and shifter
 * values come from Board. Looper tiles are marked by a deploy index of -1. During a drag they take
 * the tag of a tile from their sorted line list.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class Tile : KJObject
{
	public const int Size = 120;
	public const int Gap = 12;
	/// <summary>
	/// Equals Size plus Gap (120 + 12), the distance between neighbouring tile origins.
	/// </summary>
	public const int SkipSize = 132;

	#region Serialize Fields

	[SerializeField]
	private KJButtonCore buttonCore;

	[SerializeField]
	private Text label;

	[SerializeField]
	private Text debugLabel;

	[SerializeField]
	private Image image;

	[SerializeField]
	private Color originalColor;

	[SerializeField]
	private Color flashColor;

	[SerializeField]
	private Color holdColor;

	[SerializeField]
	private Sprite[] tileGraphics;

	#endregion

	public enum Axis
	{
		x = 0,
		y = 1,
	}

	/// <summary>
	/// For tiles sharing a row or column, this puts the larger varying index first: x 0 against x 1
	/// returns 1, so x 1 sorts ahead.
	/// </summary>
	public class TileComparer : IComparer<Tile>
	{
		public TileComparer() {}

		public int Compare(Tile a, Tile b)
		{
			if (a.xIndex < b.xIndex || a.yIndex < b.yIndex)
			{
				return 1;
			}
			else if (a.xIndex > b.xIndex || a.yIndex > b.yIndex)
			{
				return -1;
			}
			else
			{
				return 0;
			}
		}

	}

	#region properties

	public int tag;
	
	public int xIndex;

	public int yIndex;

	private float xAxisOffset;

	private float yAxisOffset;

	private float indexOffset;

	private Vector2 anchorPosition;

	private Vector2 finalPosition;

	private Vector2 offsetPosition;

	private Board board;

	private bool isLooper;

	private int looperAnchorTag;

	private int loopAnchorIndex;

	private List<Tile> looperList;

	private Vector2 targetPosition;

	private Vector2 currentPosition;

	#endregion

	/// <summary>
	/// Registers OnRelease with the button core so that releasing the tile ends the board's drag.
	/// </summary>
	void Awake()
	{
		this.buttonCore.SetDisengageDelegate(this.OnRelease);
	}

	#region Methods

	public void Deploy(int index, Board board)
	{
		if (index == -1)
		{
			this.isLooper = true;
		}
		this.board = board;
		this.SetTag(index + 1, false);
		this.image.color = this.originalColor;
	}

	/// <summary>
	/// Changes the label and sprite only when the tag differs. A sprite index outside tileGraphics
	/// falls back to the first sprite.
	/// </summary>
	public void SetTag(int tag, bool isLooper = false)
	{
		if (this.tag != tag)
		{
			this.tag = tag;

			this.label.text = this.tag.ToString();

			int index = tag - 1;
			if (index < 0)
				index = 0;

			if (index >= this.tileGraphics.Length)
				index = 0;

			Debug.Log("Tag Index: " + index);
			Debug.Log("Sprite: " + this.tileGraphics[index]);

			this.image.sprite = this.tileGraphics[index];
		}
	}

	public void SetPosition(int x, int y)
	{
		this.xIndex = x;
		this.yIndex = y;

		// Pixel offset along each axis, e.g. index 2 gives 264; StartDrag reads these.
		this.xAxisOffset = this.xIndex * Tile.SkipSize;
		this.yAxisOffset = this.yIndex * Tile.SkipSize;
	}

	public void ShiftPosition(int value, Axis axis)
	{
		if (axis == Axis.x)
		{
			// C# remainder keeps the dividend's sign, so with size 4, x 0 shifted by -1 gives -1,
			// then 3.
			this.xIndex = (this.xIndex + value) % this.board.boardIndexSize;
			if (this.xIndex < 0)
			{
				this.xIndex += this.board.boardIndexSize;
			}
		}
		else if (axis == Axis.y)
		{
			// The y index moves opposite to the sign of value.
			this.yIndex = (this.yIndex - value) % this.board.boardIndexSize;
			if (this.yIndex < 0)
			{
				this.yIndex += this.board.boardIndexSize;
			}
		}
		this.transform.localPosition = this.board.GetPositionAt(this.xIndex, this.yIndex);
		this.SetPosition(this.xIndex, this.yIndex);
	}

	/// <summary>
	/// Row-major numbering starting at 1: with size 4, x 2 and y 1 give tag 7.
	/// </summary>
	public void ResetTag()
	{
		this.SetTag(1 + this.xIndex + this.yIndex * this.board.boardIndexSize);
	}

	public bool IsFinalPosition()
	{
		return 1 + this.xIndex + this.yIndex * this.board.boardIndexSize == this.tag;
	}

	public void FadeOut()
	{
		KJCanary.PlaySoundEffect("TileAppear", true);
		KJTween.ScaleTo(this.gameObject, 0, 0.35f, null, KJ.EaseType.BackIn);
	}

	public void FadeIn()
	{
		KJCanary.PlaySoundEffect("TileAppear", true);
		KJTween.ScaleTo(this.gameObject, 1, 0.35f, null, KJ.EaseType.BackOut);
	}

	public void OnDown()
	{
		// Input is ignored while the tutorial locks the puzzle, but OnRelease still plays its
		// click.
		if (!TutorialManager.Singleton.IsLockPuzzle)
		{
			KJInput.LockForSingle(this.gameObject);
			this.board.PressTile(xIndex, yIndex);
		}
	}

	public void OnRelease()
	{
		KJCanary.PlaySoundEffect("TileClick");
		if (!TutorialManager.Singleton.IsLockPuzzle)
		{
			KJInput.Unlock();
			this.board.EndDrag();
		}
	}

	public void SetDragAnchor()
	{
		this.anchorPosition = this.transform.position;
	}

	/// <summary>
	/// Sets the local position first so that the stored anchor is the resulting world position.
	/// </summary>
	public void SetDragAnchor(Vector3 anchor)
	{
		this.transform.localPosition = anchor;
		this.SetDragAnchor();
	}

	public void StartDrag(Tile.Axis axis)
	{
		indexOffset = (axis == Axis.x) ? xAxisOffset : yAxisOffset;
	}

	public void Drag(Vector2 offset, float axisOffset)
	{
		float currentIndex;
		Vector2 shift;
		if (this.isLooper)
		{
			// The looper picks a line tile every SkipSize pixels. With size 4, an offset of -140
			// floors to -2, which wraps to index 2.
			currentIndex = axisOffset / Tile.SkipSize;
			currentIndex = (float)Math.Floor(currentIndex);
			int index = ((int)currentIndex % this.board.boardIndexSize);
			if (index >= this.board.boardIndexSize)
			{
				index -= (this.board.boardIndexSize -1);
			}
			if (index < 0)
			{
				index += this.board.boardIndexSize;
			}
			int newTag = this.looperList[index].tag;
			this.SetTag(newTag, true);

			shift = (this.board.dragAxis == Axis.x) ? new Vector2(this.board.looperShifter, 0) : new Vector2(0, -this.board.looperShifter);
		}
		else
		{
			// Counts whole board-widths passed, so the tile is pulled back by one boardShifter per
			// board-width and reappears on the far side.
			currentIndex = (this.indexOffset + axisOffset) / (this.board.boardPixelSize + Tile.Gap);
			currentIndex = (float)Math.Floor(currentIndex);
			shift = (this.board.dragAxis == Axis.x) ? new Vector2(this.board.boardShifter, 0) : new Vector2(0, -this.board.boardShifter);
		}
		this.transform.position = this.anchorPosition + offset - currentIndex * shift;
	}

	public void SetLooperAnchorTag(int anchorTag)
	{
		this.looperAnchorTag = anchorTag;
		if (this.board.dragAxis == Axis.x)
		{
			// A 1-based column, with remainder 0 mapped to size: with size 4, tag 8 gives column
			// 4, and along y gives row (7/4)+1 = 2.
			this.loopAnchorIndex = anchorTag % this.board.boardIndexSize;
		}
		else
		{
			this.loopAnchorIndex = (anchorTag - 1) / this.board.boardIndexSize + 1;
		}
		if (this.loopAnchorIndex == 0)
		{
			this.loopAnchorIndex = this.board.boardIndexSize;
		}
		this.SetTag(this.looperAnchorTag, true);
	}

	public void SetLooperList(List<Tile> lineList)
	{
		this.looperList = lineList;
		// Sorts the caller's list in place and keeps a reference to it, so Drag indexes the same
		// ordering.
		this.looperList.Sort(new TileComparer());
	}

	public void Flash()
	{
		this.AddFlash(this.FlashOn, this.FlashOff, 0.05f, 5, null);
	}

	private void FlashOn()
	{
		this.image.color = this.flashColor;
	}

	/// <summary>
	/// Restores originalColor so the flash ends on the normal colour.
	/// </summary>
	private void FlashOff()
	{
		this.image.color = this.originalColor;
	}

	#endregion
}
