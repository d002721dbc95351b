/*
 * Runs a sliding puzzle on a square grid of tiles where whole rows or columns are dragged and wrap
 * around the edge. An extra looper tile stands in for the tile that crosses the edge during a
 * drag. Reset seeds KJDice from the profile's league, and Scramble then applies seeded line
 * shifts, recording each one as ShiftData. That record drives hints, the tutorial hand guide and
 * auto-solve, which replays the shifts backwards with negated amounts. Input runs from PressTile
 * to Run (handed to KJTime), to OnDragStart once past a threshold, to EndDrag, then Run eases to
 * the snapped offset and OnOffsetEnd commits it and calls Check. isLocked blocks new presses
 * during drags, fade-out and after a win or loss.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using KJ;

public class Board : MonoBehaviour {
    [SerializeField] private GameObject tilePrefab;
    [SerializeField] private GameObject holder;
    [SerializeField] private Image maskImage;
    [SerializeField] private Text levelLabel;
    public Canvas canvas;

    /// <summary>
    /// Tiles per side. Several places index exactly four entries (the ShiftData tags,
    /// SetHandTutorial, and the % 4 in EndDrag), so they depend on a four-wide board.
    /// </summary>
    public int boardIndexSize = 4;
    
    /// <summary>
    /// Kept in creation order. Tiles track their own xIndex/yIndex as they shift, so lines are
    /// found by scanning rather than by array position.
    /// </summary>
    private Tile[] tileArray;
    private int numOfTiles;
    private Vector2 basePosition;
    private List<Tile> tileDragList;
    /// <summary>
    /// Created with index -1 and kept out of tileArray. It is only active while a line is being
    /// dragged.
    /// </summary>
    private Tile looperTile;

    public Tile.Axis dragAxis;

    public int boardPixelSize;
    public Color startColor;
    public Color endColor;
    public Color flashColor;

    public int moves;
    public float boardShifter;
    public float looperShifter;

    private bool autoSolving;
    private Vector3 anchorPosition;
    private Vector3 targetOffset;
    private Vector3 currentOffset;
    /// <summary>
    /// True from a press until a drag axis is chosen. EndDrag uses it to tell a cancelled tap from
    /// a real drag.
    /// </summary>
    private bool dragStandby;
    private bool isDragging;
    /// <summary>
    /// The whole number of tile steps the released drag snaps to.
    /// </summary>
    private int skipFinal;
    private int dragIndex_x;
    private int dragIndex_y;
    private int dragIndex_a;
    private float axisOffset;

    #region Shift & Tutorial
    public List<ShiftData> shiftDataList = new List<ShiftData>();
    /// <summary>
    /// Line ids on scrambleAxis that Shift may pick from. It is reset to 0..boardIndexSize-1
    /// whenever the axis flips.
    /// </summary>
    private List<int> scrambleLineList;
    private Tile.Axis scrambleAxis;
    /// <summary>
    /// In guide puzzles, the index of the shift the player is expected to undo next. It starts at
    /// the last shift and moves down.
    /// </summary>
    private int shiftIndex;
    #endregion


    void Start(){
		Initialize();
    }

    #region Initialization
    void Initialize(){
		numOfTiles = boardIndexSize * boardIndexSize;
		tileArray = new Tile[numOfTiles];
		
		// Centres the grid on the holder. With 4 tiles per side, tile 0's centre lands at -1.5
		// steps in x and +1.5 steps in y.
		float halfBoard = (boardIndexSize - 1) * Tile.SkipSize * 0.5f;
		boardPixelSize = boardIndexSize * Tile.Size + (boardIndexSize - 1) * Tile.Gap;
	
		basePosition = new Vector2(-halfBoard, halfBoard);
		// Multiplied by the canvas scale so it is in the same screen units as mouse offsets.
		boardShifter = boardIndexSize * Tile.SkipSize * CScale;
        looperShifter = Tile.SkipSize * CScale;

        maskImage.rectTransform.sizeDelta = new Vector2(boardPixelSize, boardPixelSize);

        for (int i = 0; i < numOfTiles; i++) {
            CreateTile(i);
        }

		// With index -1, XAt gives -1 (C# remainder keeps the sign) and YAt gives floor(-0.25) =
		// -1. The looper therefore starts one step left of and above tile 0.
		looperTile = CreateTile(-1);
        looperTile.gameObject.SetActive(false);
        
		foreach (Tile tile in tileArray) {
			// Tiles start at zero scale, so nothing shows until their fade-in.
			tile.gameObject.transform.localScale = Vector3.zero;
		}


        firstFade = true;
	}
	
	
    public void Reset(){

        // moves starts at the league's mValue, the same count Scramble uses for its number of
        // shifts.
        moves = KJSingleton<Profile>.Singleton.League.mValue;
        autoSolving = false;
        KJDice.SetListForSeed(KJSingleton<Profile>.Singleton.League.seed, 100); // 100 is arbitrary.

        // On the very first reset the tiles are still at zero scale, so there is nothing to fade
        // out and Scramble is scheduled directly.
        if(firstFade) {
            // When board is first reset, calls 'Scramble'
            KJTime.Add(Scramble, 0.35f, 1);
            firstFade = false;
        }
        else {
            // Fade out current tiles, then call 'Scramble'
            FadeOutBoard();
        }
    }

    public void ResetHint() {
        ResetHintArray();

        // The hint control is shown only while the league's hintCount is non-zero.
        if(KJSingleton<Profile>.Singleton.League.hintCount != 0) {
            GameScene.Singleton.ShowHint();
        }
        else {
            GameScene.Singleton.HideHint();
        }
    }

    Tile CreateTile(int index){
        GameObject obj = Instantiate(tilePrefab);
        Tile tile = obj.GetComponent<Tile>();
        tile.Deploy(index, this);
        tile.SetPosition(XAt(index), YAt(index));
        // Assigning transform.parent keeps the world transform, which is why the local scale and
        // position are set again afterwards.
        tile.transform.parent = holder.transform;
        tile.transform.localScale = Vector2.one;
        tile.transform.localPosition = GetPositionAt(index);
        if(index != -1) {
            tileArray[index] = tile;
        }
        return tile;
    }
    #endregion
	
	
    #region Fade In/Out
    /// <summary>
    /// Locks the board for the whole fade-out. Scramble, scheduled at the end of the fade, unlocks
    /// it.
    /// </summary>
    void FadeOutBoard() {
        tileFadeIndex = 0;
        fadeOut = true;
        isLocked = true;
        KJTime.Add(RunFadeBoard, 0f, 0);
    }

    void FadeInBoard() {
        tileFadeIndex = 0;
        fadeOut = false;
        KJTime.Add(RunFadeBoard, 0f, 0);
    }

    int tileFadeIndex = 0;
    bool firstFade = true;
    bool fadeOut = true;
    /// <summary>
    /// Each call fades exactly one tile, in array order. After the last tile it removes itself. A
    /// fade-out then schedules Scramble, which starts the fade-in, while a fade-in unlocks the
    /// board and may start auto-solve.
    /// </summary>
    void RunFadeBoard() {
        Tile tile = tileArray[tileFadeIndex];
        ++tileFadeIndex;

        if(fadeOut) {
            tile.FadeOut();
        }
        else {
            tile.FadeIn();
        }


        if(tileFadeIndex == tileArray.Length) {
            KJTime.Remove(RunFadeBoard);

            if(fadeOut) {
                KJTime.Add(Scramble, 0.35f, 1);
            }
            else {
                isLocked = false;
            }


            if(!fadeOut && KJSingleton<TutorialManager>.Singleton.IsAutoSolve) {
                AutoSolve();
            }
        }
    }
    #endregion
    

    #region Auto Solve
    /// <summary>
    /// Starts from the last recorded shift, since undoing a scramble means reversing its shifts in
    /// the opposite order.
    /// </summary>
    void AutoSolve() {
        autoSolving = true;
        autoShiftIndex = shiftDataList.Count - 1;
        KJTime.Add(AutoSolveShift, 0.7f, 0);
    }
    #endregion

    #region Shift
    public void Scramble(){
        // Resetting the dice index makes every Scramble for the same seed roll the same sequence.
        KJDice.index = 0; // Reset the dice to zero
        int moveAmount = KJSingleton<Profile>.Singleton.League.mValue;

        // Player will start at final position
        if(KJSingleton<TutorialManager>.Singleton.CurrentTutorial != null && 
            KJSingleton<TutorialManager>.Singleton.CurrentTutorial.puzzleMode == Tutorial.PuzzleMode.Solved) {
            
            // A Solved tutorial gets zero shifts, so the board stays in its final layout and
            // shiftDataList ends up empty.
            moveAmount = 0;
        }
        

        foreach (Tile tile in tileArray) {
            tile.ResetTag();
        }

        // The first axis comes from a seeded coin roll.
        scrambleAxis = KJDice.SeededRoll() ? Tile.Axis.x : Tile.Axis.y;
        ResetScrambleLineList();
        shiftDataList.Clear();

        for (int i = moveAmount; i > 0; i--) {
            Shift(i);
        }


        isLocked = false;
        
        if(KJSingleton<TutorialManager>.Singleton.IsGuidePuzzle) {
            SetHandTutorial();
            GameScene.Singleton.tutorialHandGuide.Show();
        }

        FadeInBoard();
        ResetHint();
    }

    void ResetScrambleLineList() {
        scrambleLineList = new List<int>();
        for (int i = 0; i < boardIndexSize; i++) {
            scrambleLineList.Add(i);
        }
    }

    /// <summary>
    /// Flips the axis when only two line ids remain, or when SeededRoll(0.95f) returns true. Each
    /// flip refills the list of lines.
    /// </summary>
    void SetScrambleAxis() {
        // This is what stops walls from being built & makes puzzle feel more OCD.
        if(scrambleLineList.Count == 2 || KJDice.SeededRoll(0.95f)) {
            scrambleAxis = (scrambleAxis == Tile.Axis.x) ? Tile.Axis.y : Tile.Axis.x;
            ResetScrambleLineList();
        }
    }

    /// <summary>
    /// Records the line's tags and the tag of its first tile in sorted order before moving
    /// anything. This lets CheckShift and the hints compare against the pre-shift state.
    /// </summary>
    void Shift(int scrambleIndex) {
        int dir = KJDice.SeededRange(1, 4);
        SetScrambleAxis();

        int lineId = KJDice.SeededRandomMemberOf(scrambleLineList);

        List<Tile> tileLine = LineAtAxis(lineId, scrambleAxis);

        ShiftData shiftData = new ShiftData(scrambleAxis, lineId, dir, tileLine[0].tag, tileLine);
        shiftDataList.Add(shiftData);
        // Leaves shiftIndex on the newest shift, which is the first one a guide puzzle asks the
        // player to undo.
        shiftIndex = shiftDataList.Count - 1;

        foreach (Tile tile in tileLine) {
		    tile.ShiftPosition(dir, scrambleAxis);
        }
    }


    ShiftData CurrentShiftData {
        get {  return shiftDataList[shiftIndex]; }
    }


    /// <summary>
    /// A shift counts as undone once the line's first tile carries preshiftTag again. The index
    /// never goes below 0; Check only calls this when the board is unsolved, and solving the last
    /// shift wins instead.
    /// </summary>
    void CheckShift() {
        ShiftData shiftData = CurrentShiftData;
        int preshiftTag = shiftData.preshiftTag;
        int obsTag = LineAtAxis(shiftData.lineId, shiftData.axis)[0].tag;

        if(preshiftTag == obsTag && shiftIndex > 0) {
            --shiftIndex;
            KJSingleton<TutorialManager>.Singleton.OnLineSolved();
        }

        SetHandTutorial(); // Force the hand to reposition if the last move was perfect.
        GameScene.Singleton.tutorialHandGuide.Show();
    }


    /// <summary>
    /// Finds where the pre-shift first tile now sits in the line and picks the start and end tiles
    /// for the hand. For example, at position 2 the hand goes from solTiles[1] to solTiles[3]. At
    /// position 0, step and to both stay 0.
    /// </summary>
    void SetHandTutorial() {
        ShiftData shiftData = CurrentShiftData;

        List<Tile> solTiles = LineAtAxis(shiftData.lineId, shiftData.axis);

        int index = 0;
        for(int i = 0; i < solTiles.Count; ++i){
            if(solTiles[i].tag == shiftData.preshiftTag) {
                index = i;
            }
        }

        int step = 0;
        int to = 0;

        if(index == 1) {
            step = 0;
            to = 3;
        }
        else if(index == 2) {
            step = 1;
            to = 3;
        }
        else if(index == 3) {
            step = 3;
            to = 0;
        }


		GameScene.Singleton.tutorialHandGuide.SetPosition(solTiles[step], solTiles[to]);

    }
    #endregion


    #region Hints
    public void ResetHintArray() { 
        CalibrateHintArray();
    }

    /// <summary>
    /// Hint i describes the i-th move needed to undo the scramble, which is the i-th shift counted
    /// back from the end of shiftDataList.
    /// </summary>
    void CalibrateHintArray() {
        _HintArray = new string[3];
        for (int i = 0; i < 3; i++) {
            _HintArray[i] = GetHint(i);
        }
    }


    string[] _HintArray;
    public string[] HintArray {
        get {
            if(_HintArray == null) {
                CalibrateHintArray();
            }
            return _HintArray;
        }
    }

    public string GetHint(int id = 0) {
        // Cannot hint a solved puzzle!
        if(KJSingleton<TutorialManager>.Singleton.CurrentTutorial != null &&
            KJSingleton<TutorialManager>.Singleton.CurrentTutorial.puzzleMode == Tutorial.PuzzleMode.Solved) {

            return "No Hint";
        }


        string[] ordinals = new string[] { "first", "second", "third" };
        
        // Resetting the dice index gives the same hint type and chosen tag each time the hints are
        // rebuilt.
        KJDice.index = 0;
        
        // Find out what the first (or second/third) move was for the last scramble;
        int forwardIndex = (shiftDataList.Count - 1) - id;
        if(forwardIndex < 0) {
            // This can happen when plyaer has solved the puzzle and a hint is
            // requested for the 2nd or 3rd move, I don't want to *randomly* 
            // generate another scramble uneccessarily, so this simple 
            // conditional solves it. This does create an exploit, that I will 
            // not protect against, though. It is an edgecase condition where a
            // player could get a hint just after winning a puzzle.
            forwardIndex = 0;
        }
        ShiftData shiftData = shiftDataList[forwardIndex];

        // The second hint is always a tag hint. Any hintType outside 0 and 1 falls to default and
        // returns an empty string.
        int hintType = KJDice.SeededRange(0, 2);
        if(id == 1) {
            hintType = 1;
        }


        int[] tileTags = shiftData.tileTags;

        string hintMessage = string.Empty;

        string axisName = (shiftData.axis == Tile.Axis.x) ? "row" : "column";
        string ordinal = ordinals[id];

        switch(hintType) {
            case 0:
				hintMessage += "The " + ordinal + " move is a " + axisName + " move.";
                break;
            case 1:
                hintMessage += "The " + ordinal + " move involves the " + KJDice.SeededRandomMemberOf(tileTags, false) + ".";
                break;

            default:
                break;
        }

        return hintMessage;
    }
    #endregion

    #region Check
    /// <summary>
    /// Every tile must report its final position. OnMoveEnd hears the result before Win or the
    /// guide check runs.
    /// </summary>
    void Check(){
		bool solved = true;
		
		foreach(Tile tile in tileArray){
			if(!tile.IsFinalPosition()) {
				solved = false;
			}
		}
		
		GameScene.Singleton.OnMoveEnd(solved);
		
		if(solved) {
			Win ();
		}
        else if(KJSingleton<TutorialManager>.Singleton.IsGuidePuzzle) {
            CheckShift();
        }
	}

	void Win(){
		GameScene.Singleton.DeployWinParticles();
        KJCanary.PlaySoundEffect("PuzzleSolved");
		foreach (Tile tile in tileArray) {
			tile.Flash();
		}
        isLocked = true;

        // During auto-solve the win goes to the tap panel instead of scheduling GameScene.OnWin.
        if(KJSingleton<TutorialManager>.Singleton.IsAutoSolve) {
            KJSingleton<TutorialManager>.Singleton.tapPanel.Show();
        }
        else {
            if(KJSingleton<TutorialManager>.Singleton.IsActive) {
                KJSingleton<TutorialManager>.Singleton.OnPuzzleSolved();
            }
            
            KJTime.Add(GameScene.Singleton.OnWin, 1f, 1);
        }
    }

    public void Lose(){
        KJCanary.PlaySoundEffect("PuzzleFailed");

        UnityEngine.Debug.Log("LOSE");
        KJTween.Shake(holder, 50f, 35, 0.9f, KJ.Axis.X);
        // Locks the board so no press starts while the shake and loss flow run.
        isLocked = true;

        KJTime.Add(GameScene.Singleton.OnLose, 1, 1);
    }
	#endregion
    

    #region AutoSolveShift
    int autoShiftIndex = 0;
    Tile.Axis autoShiftAxis;
    /// <summary>
    /// Per-shift auto-solve state. Run reads autoShiftVector in place of the mouse offset.
    /// </summary>
    float autoShiftValue = 0f;
    Vector2 autoShiftVector = Vector2.zero;
    float autoShiftTarget = 0f;

    /// <summary>
    /// Each call replays one recorded shift, moving autoShiftIndex down, and removes itself from
    /// KJTime at index 0. The target is the shift's amount negated. For example, amount 2 becomes
    /// -2 * SkipSize * CScale. The tween grows the offset and then calls EndDrag.
    /// </summary>
    void AutoSolveShift() {
        ShiftData shiftData = shiftDataList[autoShiftIndex];
        List<Tile> tileLine = LineAtAxis(shiftData.lineId, shiftData.axis);
        Tile tile = tileLine[0];

        autoShiftAxis = shiftData.axis;
        autoShiftValue = 0;
        autoShiftVector = Vector2.zero;
        autoShiftTarget = -(shiftData.amount * Tile.SkipSize) * CScale;

        // forceShift skips the lock checks, which auto-solve needs because the board may be locked
        // between its shifts.
        PressTile(tile.xIndex, tile.yIndex, true);
        KJTween.ValueTo(RunAutoSolveTween, 0.5f, EndDrag);

        if(autoShiftIndex == 0) {
            KJTime.Remove(AutoSolveShift);
        }
        else {
            --autoShiftIndex;
        }
    }

    void RunAutoSolveTween(float progress) {
        autoShiftValue = progress * autoShiftTarget;
        if(autoShiftAxis == Tile.Axis.x) {
            autoShiftVector.x = autoShiftValue;
        }
        else {
            autoShiftVector.y = autoShiftValue;
        }
    }
    #endregion


    #region DragLogic

    public void PressTile(int xIndex, int yIndex, bool forceShift = false){
        // The && binds first, so a forced press always passes, and any other press needs the board
        // unlocked and the tutorial not locking the puzzle.
        if(forceShift || !isLocked && !KJSingleton<TutorialManager>.Singleton.IsLockPuzzle) {
            anchorPosition = Input.mousePosition;
            targetOffset = anchorPosition;
            currentOffset = Vector3.zero;
            
            dragIndex_x = xIndex;
            dragIndex_y = yIndex;
            dragStandby = true;
            isDragging = true;

            KJTime.Add(Run, 0, 0);
        }
	}

    /// <summary>
    /// Dragging along x moves a row, chosen by the pressed tile's y index, and dragging along y
    /// moves a column. The looper is anchored one step before the line's start and given the tag of
    /// the line's last tile.
    /// </summary>
    void OnDragStart(Tile.Axis axis){
        KJCanary.PlaySoundEffect("TileMove");
		dragAxis = axis;
		isLocked = true;

        if(KJSingleton<TutorialManager>.Singleton.IsGuidePuzzle) {
            GameScene.Singleton.tutorialHandGuide.Hide();
        }

		GameScene.Singleton.OnMoveStart();
		
		dragIndex_a = dragAxis == Tile.Axis.x ? dragIndex_y : dragIndex_x;
		tileDragList = LineAtAxis(dragIndex_a, dragAxis);
		
		foreach(Tile tile in tileDragList){
			tile.StartDrag(dragAxis);
            tile.SetDragAnchor();
		}

        looperTile.gameObject.SetActive(true);
        looperTile.StartDrag(dragAxis);
        
		if(dragAxis == Tile.Axis.x) {
			looperTile.SetDragAnchor(GetPositionAt(-1, dragIndex_a));
			looperTile.SetLooperAnchorTag(TileAtIndex(boardIndexSize - 1, dragIndex_a).tag);
		}
        else {
			looperTile.SetDragAnchor(GetPositionAt(dragIndex_a, -1));
			looperTile.SetLooperAnchorTag(TileAtIndex(dragIndex_a, boardIndexSize - 1).tag);
		}

		looperTile.SetLooperList(tileDragList);
		
		
		isDragging = true;
        dragStandby = false;
    }


    /// <summary>
    /// If no axis was chosen yet, the press is cancelled. Otherwise the offset is converted to
    /// canvas units and rounded to whole steps, so 1.6 steps becomes 2 and -0.4 becomes 0. Clearing
    /// isDragging lets Run ease to the snapped target.
    /// </summary>
    public void EndDrag(){
		if(dragStandby){
			isLocked = false;
            looperTile.gameObject.SetActive(false);
			KJTime.Remove(Run);
        }
        else{
			float ofs = dragAxis == Tile.Axis.x ? currentOffset.x : currentOffset.y;
			
			ofs *= CScaleReciprocal;

            skipFinal = Mathf.RoundToInt(ofs / Tile.SkipSize);

            // A multiple of 4 steps leaves the line where it started, so the move is refunded.
            // Guide puzzles always refund.
            if(skipFinal % 4 == 0 || KJSingleton<TutorialManager>.Singleton.IsGuidePuzzle) {
				GameScene.Singleton.RefundMove();
			}

			isDragging = false;
		}
	}


    /// <summary>
    /// Measured in mouse-position units.
    /// </summary>
    int dragThreshold = 10;
	void Run(){
        if(dragStandby) {
            if(autoSolving) {
                targetOffset = autoShiftVector;
            }
            else {
                targetOffset = Input.mousePosition - anchorPosition;
            }

            Tile.Axis axis = Tile.Axis.x;
            int index = 0;
            bool drag = false;

            if(targetOffset.magnitude > dragThreshold) {
                // Compares squared components to find the dominant direction. A tie goes to y.
                if(targetOffset.x * targetOffset.x > targetOffset.y * targetOffset.y) {
                    axis = Tile.Axis.x;
					drag = true;
                }
                else {
                    axis = Tile.Axis.y;
					drag = true;
				}
            }

            index = axis == Tile.Axis.x ? dragIndex_y : dragIndex_x;

            // Guide puzzles only start a drag on the expected axis and line.
            if(KJSingleton<TutorialManager>.Singleton.IsGuidePuzzle) {
                ShiftData shiftData = CurrentShiftData;
                if(shiftData.axis != axis || shiftData.lineId != index) {
                    drag = false;
                }
            }

            if(drag) {
                OnDragStart(axis);            
            }
        }
        else{
            if(isDragging) {
                if(autoSolving) {
                    targetOffset = autoShiftVector;
                }
                else {
                    targetOffset = Input.mousePosition - anchorPosition;
                }
                
				// Zeroes the cross-axis component so the line moves along one axis only.
				if(dragAxis == Tile.Axis.x) {
                    targetOffset.y = 0;
                }
                else {
					targetOffset.x = 0;
				}
            }
            else{
                float skipSize = skipFinal * Tile.SkipSize * CScale;
                if(dragAxis == Tile.Axis.x) {
                    targetOffset.x = skipSize;
                }
                else  {
                    targetOffset.y = skipSize;
                }

                // Within one unit of the snapped target, the drag jumps the rest of the way,
                // commits the move and stops.
                if(Vector2.Distance(targetOffset, currentOffset) < 1f) {
                    currentOffset = targetOffset;

                    // y is negated because screen y grows upward while row indices grow downward,
                    // as GetPositionAt shows.
                    axisOffset = dragAxis == Tile.Axis.x ? currentOffset.x : -currentOffset.y;
					axisOffset *= CScaleReciprocal;
                    tileDragList.ForEach(t => t.Drag(currentOffset, axisOffset));
                    OnOffsetEnd();
                    return;
                }
            }

            // Each call closes 35% of the remaining gap: 100 units away becomes 65, then 42.25.
            currentOffset = Vector3.Lerp(currentOffset, targetOffset, 0.35f);

            axisOffset = dragAxis == Tile.Axis.x ? currentOffset.x : -currentOffset.y;

			axisOffset *= CScaleReciprocal;
            tileDragList.ForEach(t => t.Drag(currentOffset, axisOffset));
            looperTile.Drag(currentOffset, axisOffset);
        }
	}
    

	
	/// <summary>
	/// Commits skipFinal into each dragged tile's indices, unlocks the board, hides the looper and
	/// stops Run before checking for a win.
	/// </summary>
	void OnOffsetEnd(){
		foreach(Tile tile in tileDragList){
			tile.ShiftPosition(skipFinal, dragAxis);
		}
		isLocked = false;
        looperTile.gameObject.SetActive(false);
        KJTime.Remove(Run);
		Check();
    }
    #endregion


    #region Methods

    /// <summary>
    /// Returned in tileArray order, not position order, which is why LineAtAxis sorts the result.
    /// </summary>
    public List<Tile> XLineAt(int y) {
		List<Tile> lineTiles = new List<Tile>();
		
		foreach(Tile t in tileArray) {
			if(t.yIndex == y) {
				lineTiles.Add(t);
            }
        }
		
		return lineTiles;
	}
	
	public List<Tile> YLineAt(int x) {
		List<Tile> lineTiles = new List<Tile>();
		
		foreach(Tile t in tileArray) {
			if(t.xIndex == x) {
				lineTiles.Add(t);
            }
        }
		
		return lineTiles;
	}

	public List<Tile> LineAtAxis(int inverseAxisIndex, Tile.Axis axis) {
		List<Tile> lineTiles;
		if(axis == Tile.Axis.x) {
			lineTiles = XLineAt(inverseAxisIndex);
        }
        else {
			lineTiles = YLineAt(inverseAxisIndex);
		}

        // When sorting the right/bottom row this is needed,
        // but when fixing the tags on overflow, this is not.
        lineTiles.Sort(new Tile.TileComparer());
		return lineTiles;
	}

	
	/// <summary>
	/// A linear scan over current indices. It returns null when no tile sits at that cell.
	/// </summary>
	public Tile TileAtIndex(int xIndex, int yIndex){
		foreach(Tile tile in tileArray){
			if(tile.yIndex == yIndex && tile.xIndex == xIndex){
				return tile;
			}
		}
		return null;
	}


    


    /// <summary>
    /// On a 4-wide board, i = 6 gives x 2 and y 1.
    /// </summary>
    public int XAt(int i) {
        return i % boardIndexSize;
    }

    public int YAt(int i) {
        return (int)Mathf.Floor((float)i / boardIndexSize);
    }

	float _CScale = 0;
	/// <summary>
	/// Cached on first read, so later changes to canvas.scaleFactor are not picked up.
	/// </summary>
	public float CScale{
		get {
			if(_CScale == 0) {
				_CScale = canvas.scaleFactor;
            }
			return _CScale;
		}
	}
	
	float _CScaleReciprocal = 0;
	public float CScaleReciprocal {
		get {
			if(_CScaleReciprocal == 0) {
				_CScaleReciprocal = 1 / CScale;
            }
			return _CScaleReciprocal;
		}
	}


    bool _isLocked = false;
    public bool isLocked {
        get {
            return _isLocked;
        }
        private set {
            _isLocked = value;
		}
	}
	
	public Vector2 GetPositionAt(int i) {
		return GetPositionAt(XAt(i), YAt(i));
	}
	
	/// <summary>
	/// Rows step downward, so cell (2, 1) sits at basePosition plus (2 steps, -1 step).
	/// </summary>
	public Vector2 GetPositionAt(int x, int y) {
		Vector2 result = basePosition;
		
		result.x += x * Tile.SkipSize;
		result.y -= y * Tile.SkipSize;
		
		return result;
	}
    #endregion
}


/// <summary>
/// One scramble shift: the axis, the line, the step amount, the tag of the line's first tile before
/// the shift, and the tags of its first four tiles.
/// </summary>
public class ShiftData {
    public Tile.Axis axis;
    public int lineId;
    public int amount;
    public int preshiftTag;
    public int[] tileTags;


    public ShiftData(Tile.Axis axis, int lineId, int amount, int preshiftTag, List<Tile> tileLine) {
        this.axis = axis;
        this.lineId = lineId;
        this.amount = amount;
        this.preshiftTag = preshiftTag;
        tileTags = new int[4];

        for (int i = 0; i < 4; i++) {
            tileTags[i] = tileLine[i].tag;
		}
    }
}
