/*
 * Runs one stage of a sliding block puzzle. LoadStage builds the board from the stage's block
 * list, and Simulate lets blocks fall and removes runs of three or more until the board is still.
 * ButtonDownProcess, ButtonPressProcess and ButtonUpProcess turn a press and a sideways drag into
 * one swap. Each counted move pushes a snapshot of the board and hint index onto _history, which
 * undo rebuilds from. _token ties a running Simulate to the board it started on, and when a
 * counted move empties the board, Clear scores it and unlocks the next stage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The puzzle view: builds a stage's blocks, turns drags into moves, lets blocks fall and matches
/// vanish, counts moves with undo, scores the clear and handles the puzzle view's buttons.
/// </summary>
public class PuzzleController : SingletonMonoBehaviour<PuzzleController> {
	/// <summary>
	/// Parent of every block sprite and of the hint marks; its local position is where the board
	/// rests or slides.
	/// </summary>
	public GameObject	container;
	public AudioClip	soundDown;
	public AudioClip	getStars;
	public GameObject	blockPrefab;
	public HintPopup	hintPopup;
	/// <summary>
	/// Mark 0 is placed on the hint's x cell; every other mark takes the hint's y cell.
	/// </summary>
	public GameObject[]	hintMark;
	
	StateManager<PuzzleController, ePUZZLE_STATE>	_fsm;
	Stage			_stage;
	/// <summary>
	/// One item per cell, indexed by Coordinate.PuzzleToIndex; a value of 0 is an empty cell.
	/// </summary>
	PuzzleItem[]	_items;
	PuzzleItem		_itemDown;
	/// <summary>
	/// Container-local point of the press; the drag delta is measured from it.
	/// </summary>
	Vector3			_positionDown;
	/// <summary>
	/// The container's starting local position, to which OnBtnViewPrev slides the board back.
	/// </summary>
	Vector3			_positionRest;
	/// <summary>
	/// True while Simulate runs; presses, undo and toggling edit mode are refused meanwhile.
	/// </summary>
	bool			_simulating;
	/// <summary>
	/// Build increments this, so a Simulate that captured an older value stops at its next check.
	/// </summary>
	int				_token;
	/// <summary>
	/// Taken at each swap, but only pushed onto _history when Simulate runs with countMove.
	/// </summary>
	int[]			_before;
	Point			_moveFrom;
	Point			_moveTo;
	/// <summary>
	/// Each entry holds width*height cell values followed by the hint index.
	/// </summary>
	List<int[]>		_history				= new List<int[]>();
	
	protected override void Awake() {
		base.Awake();
		_positionRest	= container.transform.localPosition;
		
		_fsm			= new StateManager<PuzzleController, ePUZZLE_STATE>();
		_fsm.RegistState(new PuzzleStateGame());
		_fsm.RegistState(new PuzzleStateEdit());
		_fsm.setContext(this);
		_fsm.SetCurrentState(ePUZZLE_STATE.ePuzzleGame);
		
		NotificationCenter.AddObserver(gameObject, "OnMsgUsedHint");
		// NotificationCenter calls the method named like the message, so this name must match the
		// handler's spelling below.
		NotificationCenter.AddObserver(gameObject, "OnMsgEascpe");
	}
	
	void Update () {
		bool edit = ePUZZLE_STATE.ePuzzleEdit == _fsm.getCurrentState().getStateID();
		if (Input.GetKeyDown(KeyCode.E) && !_simulating) {
			_fsm.SetCurrentState(edit ? ePUZZLE_STATE.ePuzzleGame : ePUZZLE_STATE.ePuzzleEdit);
		} else if (Input.GetKeyDown(KeyCode.S) && edit) {
			// The clone's block list is rewritten from the cells in index order, the same order
			// Build reads it back.
			Stage stage = _stage.Clone();
			stage.listBlock.Clear();
			for (int i = 0; i < _items.Length; i++) {
				stage.listBlock.Add(_items[i].value);
			}
			// Blocks in mid-air fall into place; a board with three equal blocks in a line is refused.
			stage.Normalize();
			if (stage.IsValid()) {
				stage.Save(stage.name);
				Debug.Log(string.Format("Stage saved: {0} {1}", stage.name, stage.number));
			} else {
				Debug.Log(string.Format("Stage not saved: {0} {1} has three equal blocks in a line", stage.name, stage.number));
			}
		}
		_fsm.Update();
	}
	
	public void LoadStage(Stage stage) {
		LoadStage(stage, true);
	}
	
	// A restart loads the stage again without charging the gauge: only entering a stage costs.
	void LoadStage(Stage stage, bool charge) {
		AppDocument doc				= Singleton<AppDocument>.Instance;
		_stage						= stage;
		// Undo cannot reach back past a load or restart.
		_history.Clear();
		doc.moveCount				= 0;
		doc.hintIndex				= 0;
		
		// Blocks start above the board and fall into their cells.
		Build(stage.listBlock, true);
		// With no delay and countMove false, matches already in the layout still vanish, but
		// nothing is counted and the stage cannot clear.
		StartCoroutine(Simulate(0f, false));
		
		// An uncleared stage costs its par in gauge; an infinite gauge is left as it is.
		Record record				= GetRecord(stage);
		// For example, a never-starred stage (state 0) with 4 hints and a gauge of 10 sends
		// OnBtnUseGauge with 4; a restart passes charge false and sends nothing.
		if (charge && 0 == record.state && SingletonMonoBehaviour<CoinController>.Instance.gaugeCount() != doc.infiniteGauge) {
			NotificationCenter.SendMessage(gameObject, "OnBtnUseGauge", stage.listHint.Count);
		}
		NotificationCenter.SendMessage(gameObject, "OnMsgChangeCount");
		
		UIController ui				= SingletonMonoBehaviour<UIController>.Instance;
		ui.ChangeAchievement(0);
		ui.UpdateBestRecord(0);
		UpdateHintMark();
	}
	
	void Build(IList<int> values, bool fall) {
		// The increment cancels any running Simulate; _simulating is reset here so input works on
		// the new board at once.
		_token++;
		_simulating					= false;
		_itemDown					= null;
		if (null != _items) {
			for (int i = 0; i < _items.Length; i++) {
				if (null != _items[i].sprite) {
					Destroy(_items[i].sprite.gameObject);
				}
			}
		}
		
		_items						= new PuzzleItem[Coordinate.width * Coordinate.height];
		for (int i = 0; i < _items.Length; i++) {
			PuzzleItem item			= new PuzzleItem();
			item.point				= Coordinate.IndexToPuzzle(i);
			// Cells past the list are empty; an undo snapshot's extra last entry, the hint index,
			// is never read because the loop stops at the cell count.
			item.value				= i < values.Count ? values[i] : 0;
			_items[i]				= item;
			if (0 != item.value) {
				SetSprite(item, item.value);
				if (fall) {
					// SetSprite already set the Moving target to the cell, so the raised block is
					// off target and Fall unlocks it to drop.
					item.sprite.transform.localPosition += Vector3.up * 50f;
				}
			}
		}
	}
	
	Record GetRecord(Stage stage) {
		return Singleton<RecordContainer>.Instance.Info.GetCityInfo(stage.name).GetRecordInfoByTagNum(stage.number);
	}
	
	public int GetBlockCount() {
		int count = 0;
		for (int i = 0; null != _items && i < _items.Length; i++) {
			if (0 != _items[i].value) {
				count++;
			}
		}
		return count;
	}
	
	public Vector3 GetInputPosition() {
		// Converted into container space so drags are measured in board units wherever the
		// container sits.
		Vector3 position			= Camera.main.ScreenToWorldPoint(Input.mousePosition);
		return container.transform.InverseTransformPoint(position);
	}
	
	public PuzzleItem GetPuzzleItem(Vector3 position) {
		Point point					= Coordinate.WorldToPuzzle(position);
		if (!Coordinate.Contains(point)) {
			return null;
		}
		return _items[Coordinate.PuzzleToIndex(point)];
	}
	
	public bool ButtonDownProcess() {
		_itemDown					= null;
		// A press over any popup does not start a drag.
		if (_simulating || PopupView.HitTestAll(Input.mousePosition)) {
			return false;
		}
		
		_positionDown				= GetInputPosition();
		PuzzleItem item				= GetPuzzleItem(_positionDown);
		if (null == item || 0 == item.value) {
			return false;
		}
		_itemDown					= item;
		return true;
	}
	
	/// <summary>
	/// A drag of half a cell or more, mostly sideways, moves the pressed block into the next cell
	/// that way: a block there is swapped, an empty cell just takes it.
	/// </summary>
	public bool ButtonPressProcess() {
		if (null == _itemDown) {
			return false;
		}
		
		Vector3 delta				= GetInputPosition() - _positionDown;
		// With a margin of 10, a delta of (6, 4) moves; (4, 1) is too short and (6, 7) is mostly
		// vertical.
		if (Mathf.Abs(delta.x) < Coordinate.margin * 0.5f || Mathf.Abs(delta.x) < Mathf.Abs(delta.y)) {
			return false;
		}
		
		Point point					= _itemDown.point;
		point.x						+= delta.x > 0 ? 1 : -1;
		if (!Coordinate.Contains(point)) {
			return false;
		}
		
		PuzzleItem item				= _items[Coordinate.PuzzleToIndex(point)];
		// Taken before the swap so undo restores the board as it was before the move.
		_before						= Snapshot();
		_moveFrom					= _itemDown.point;
		_moveTo						= point;
		Swap(_itemDown, item);
		Place(_itemDown);
		Place(item);
		// Cleared so one drag yields at most one move.
		_itemDown					= null;
		return true;
	}
	
	public void ButtonUpProcess() {
		_itemDown					= null;
	}
	
	/// <summary>
	/// Creates the item's block when it has none. Value 0 hides it, except in the edit palette row.
	/// </summary>
	public void SetSprite(PuzzleItem item, int value) {
		if (null == item.sprite) {
			GameObject block		= Instantiate(blockPrefab) as GameObject;
			block.transform.parent	= container.transform;
			item.sprite				= block.GetComponent<tk2dSprite>();
		}
		Place(item);
		item.sprite.spriteName		= "block_" + value;
		// An empty cell stays visible only at or above row Coordinate.height.
		item.sprite.gameObject.active	= 0 != value || item.point.y >= Coordinate.height;
	}
	
	void Place(PuzzleItem item) {
		if (null == item.sprite) {
			return;
		}
		Vector3 position			= Coordinate.PuzzleToWorld(item.point);
		item.sprite.transform.localPosition				= position;
		// Setting both the position and the Moving target places the block without an animation.
		item.sprite.GetComponent<Moving>().target		= position;
	}
	
	/// <summary>
	/// Points stay with their cells; values and sprites trade places, and Place or Fall then
	/// repositions the sprites.
	/// </summary>
	void Swap(PuzzleItem a, PuzzleItem b) {
		int value					= a.value;
		a.value						= b.value;
		b.value						= value;
		tk2dSprite sprite			= a.sprite;
		a.sprite					= b.sprite;
		b.sprite					= sprite;
	}
	
	int[] Snapshot() {
		// The board's values followed by the hint index.
		int[] values				= new int[_items.Length + 1];
		for (int i = 0; i < _items.Length; i++) {
			values[i]				= _items[i].value;
		}
		values[_items.Length]		= Singleton<AppDocument>.Instance.hintIndex;
		return values;
	}
	
	public IEnumerator Simulate(float delay, bool countMove) {
		int token					= _token;
		AppDocument doc				= Singleton<AppDocument>.Instance;
		_simulating					= true;
		
		if (countMove) {
			// Only counted moves enter _history, so loads and undos add nothing to it.
			_history.Add(_before);
			doc.moveCount++;
			// The hint index advances only when this move matches the current solution step.
			if (_stage.CheckHint(doc.hintIndex, _moveFrom, _moveTo)) {
				doc.hintIndex++;
			}
			NotificationCenter.SendMessage(gameObject, "OnMsgChangeCount");
			UpdateHintMark();
		}
		
		// Falling and vanishing repeat until the board is still. A new board (load, undo) ends
		// this run.
		do {
			Fall();
			while (!IsStill()) {
				yield return null;
				// A rebuild during the wait leaves this run without touching the new board.
				if (token != _token) yield break;
			}
			yield return new WaitForSeconds(delay);
			if (token != _token) yield break;
		} while (Match());
		
		_simulating					= false;
		// A clear needs a counted move; a fall after a load or undo never scores.
		if (countMove && 0 == GetBlockCount()) {
			Clear(doc);
		}
	}
	
	void Fall() {
		for (int x = 0; x < Coordinate.width; x++) {
			// Compacts each column downward keeping order: values 0, 2, 0, 3 from the bottom
			// become 2, 3, 0, 0.
			int bottom = 0;
			for (int y = 0; y < Coordinate.height; y++) {
				PuzzleItem item		= _items[Coordinate.PuzzleToIndex(x, y)];
				if (0 != item.value) {
					Swap(_items[Coordinate.PuzzleToIndex(x, bottom++)], item);
				}
			}
		}
		for (int i = 0; i < _items.Length; i++) {
			PuzzleItem item			= _items[i];
			if (0 == item.value) {
				continue;
			}
			Moving moving			= item.sprite.GetComponent<Moving>();
			moving.target			= Coordinate.PuzzleToWorld(item.point);
			// Only blocks away from their new cell are unlocked to move.
			if (moving.target != item.sprite.transform.localPosition) {
				moving.Lock			= false;
			}
		}
	}
	
	bool IsStill() {
		for (int i = 0; i < _items.Length; i++) {
			if (0 != _items[i].value && !_items[i].sprite.GetComponent<Moving>().IsComplete()) {
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Removes every run of three or more equal blocks in a row or column; true when any went.
	/// </summary>
	bool Match() {
		int w						= Coordinate.width;
		int h						= Coordinate.height;
		bool[] hit					= new bool[_items.Length];
		for (int y = 0; y < h; y++) {
			for (int x = 0; x < w; x++) {
				int value			= _items[Coordinate.PuzzleToIndex(x, y)].value;
				if (0 == value) {
					continue;
				}
				// Runs are counted rightward and upward from every cell; in a row of four equal
				// blocks the run from x 0 already marks all four.
				int n = 1;
				while (x + n < w && value == _items[Coordinate.PuzzleToIndex(x + n, y)].value) n++;
				for (int k = 0; 3 <= n && k < n; k++) hit[Coordinate.PuzzleToIndex(x + k, y)] = true;
				n = 1;
				while (y + n < h && value == _items[Coordinate.PuzzleToIndex(x, y + n)].value) n++;
				for (int k = 0; 3 <= n && k < n; k++) hit[Coordinate.PuzzleToIndex(x, y + k)] = true;
			}
		}
		
		bool found = false;
		// Marks are collected first and removed together, so crossing runs in rows and columns
		// vanish in the same pass.
		for (int i = 0; i < hit.Length; i++) {
			if (hit[i]) {
				found				= true;
				_items[i].value		= 0;
				Destroy(_items[i].sprite.gameObject);
				_items[i].sprite	= null;
			}
		}
		return found;
	}
	
	/// <summary>
	/// Par moves give 3 stars, one more 2, two more 1, later none. Stars keep the best, open the
	/// next stage (the next city's first after a city's last) and pay a coin on the first 3.
	/// </summary>
	void Clear(AppDocument doc) {
		// With 4 hints as par, 5 moves give 2 stars and 7 moves give 0, which leaves the record
		// unchanged.
		int stars					= 3 - Mathf.Max(0, doc.moveCount - _stage.listHint.Count);
		if (stars <= 0) {
			return;
		}
		
		RecordInfo info				= Singleton<RecordContainer>.Instance.Info;
		Records records				= info.GetCityInfo(_stage.name);
		Record record				= records.GetRecordInfoByTagNum(_stage.number);
		// Read before state is raised, so the coin comes only with the first 3-star clear.
		bool firstCoin				= 3 == stars && record.state < 3;
		record.state				= Mathf.Max(record.state, stars);
		Record next					= records.GetRecordInfoByTagNum(_stage.number + 1);
		// Position of this city's records plus one, the following city's index.
		int city					= System.Array.IndexOf(info.cities, records) + 1;
		if (null == next && city < info.cities.Length) {
			next					= info.GetCityInfo(city).GetRecordInfoByTagNum(1);
		}
		if (null != next) {
			next.locked				= false;
		}
		Singleton<RecordContainer>.Instance.Save();
		
		UIController ui				= SingletonMonoBehaviour<UIController>.Instance;
		ui.ChangeAchievement(stars);
		ui.UpdateBestRecord(stars);
		if (firstCoin) {
			ui.ImpactCoin();
		}
	}
	
	/// <summary>
	/// While the stage's hint is bought, the two marks show the next solution step.
	/// </summary>
	void UpdateHintMark() {
		int index					= Singleton<AppDocument>.Instance.hintIndex;
		// Marks show only after the hint was bought and while steps of the solution remain.
		bool show					= GetRecord(_stage).hint && index < _stage.listHint.Count;
		for (int i = 0; i < hintMark.Length; i++) {
			hintMark[i].active		= show;
			if (show) {
				Point hint			= _stage.listHint[index];
				// A hint packs two cell indices, turned into board points here.
				Point point			= Coordinate.IndexToPuzzle(0 == i ? hint.x : hint.y);
				hintMark[i].transform.parent			= container.transform;
				hintMark[i].transform.localPosition	= Coordinate.PuzzleToWorld(point) + Vector3.back;
			}
		}
	}
	
	void OnMsgUsedHint() {
		UpdateHintMark();
	}
	
	void OnBtnHint() {
		hintPopup.record						= GetRecord(_stage);
		// The popup is shown and hidden by scaling between one and zero as well as through
		// PopupView.
		hintPopup.transform.localScale			= Vector3.one;
		hintPopup.GetComponent<PopupView>().Show(true);
	}
	
	void OnBtnHintPopupClose() {
		hintPopup.transform.localScale			= Vector3.zero;
		hintPopup.GetComponent<PopupView>().Show(false);
	}
	
	void OnBtnStageRestart() {
		LoadStage(_stage, false);
	}
	
	void OnBtnUndoPrev() {
		if (_simulating || 0 == _history.Count) {
			return;
		}
		
		int[] values				= _history[_history.Count - 1];
		_history.RemoveAt(_history.Count - 1);
		// Rebuilt without the fall; Build's token bump also stops any Simulate still running.
		Build(values, false);
		
		AppDocument doc				= Singleton<AppDocument>.Instance;
		// The snapshot's last entry restores the hint index of that moment.
		doc.hintIndex				= values[values.Length - 1];
		doc.moveCount--;
		NotificationCenter.SendMessage(gameObject, "OnMsgChangeCount");
		UpdateHintMark();
	}
	
	void OnBtnStagePrev() {
		ChangeStage(-1);
	}
	
	void OnBtnStageNext() {
		ChangeStage(1);
	}
	
	void ChangeStage(int step) {
		AppDocument doc				= Singleton<AppDocument>.Instance;
		List<Stage> list			= Singleton<StageContainer>.Instance[doc.city].listStage;
		int index					= doc.stage + step;
		// Stepping stops at the city's first and last stage; there is no wrap to another city.
		if (index < 0 || index >= list.Count) {
			return;
		}
		
		Stage data					= list[index];
		Record record				= GetRecord(data);
		if (record.locked) {
			Debug.Log("stage locked");
			return;
		}
		
		// The same gauge check as StageController.OnBtnStage.
		int gauge					= SingletonMonoBehaviour<CoinController>.Instance.gaugeCount();
		// Only a forward step to a never-starred stage is checked; a gauge below its hint count,
		// unless infinite, raises the alert.
		if (0 < step && gauge < data.listHint.Count && record.state <= 0 && gauge != doc.infiniteGauge) {
			Debug.Log("no gauge");
			PriveLio.Platform.SystemAlert(Locale.GetString("btn_next_title_nothavegauge"), Locale.GetString("btn_next_context_nothavegauge"), Locale.GetString("btn_useHint_btn_nothave"), null, null);
			return;
		}
		
		// Normalize clamps the index and updates currentRecord for the new stage.
		doc.stage					= index;
		doc.Normalize();
		NotificationCenter.SendMessage(gameObject, "OnMsgChangeStage");
		LoadStage(data);
	}
	
	void OnBtnViewPrev() {
		const float	kTime			= 0.8f;
		const float	kDelay			= 0.5f;
		
		StageController stage		= SingletonMonoBehaviour<StageController>.Instance;
		stage.btnPrev.targetObject	= stage.gameObject;
		// The stage view is activated first so it can scale and fade in while the board slides
		// out.
		stage.SetActiveRecursively(true);
		OnBtnHintPopupClose();
		
		// Stopping the slide-in also drops its oncomplete, which would hide the stage view again.
		iTween.Stop(container, true);
		iTween.Stop(stage.container, true);
		// When the slide ends, OnMsgPostViewPrev deactivates the puzzle view.
		iTween.MoveTo(container, iTween.Hash(
			"position",			_positionRest,
			"time",				kTime,
			"islocal",			true,
			"oncomplete",		"OnMsgPostViewPrev",
			"oncompletetarget",	gameObject));
		iTween.ScaleTo(stage.container, iTween.Hash(
			"scale",			Vector3.one,
			"time",				kTime,
			"delay",			kDelay));
		stage.container.GetComponent<tk2dChildFadeInOut>().FadeIn(0.2f, kDelay);
		
		NotificationCenter.SendMessage(gameObject, "OnMsgSwitchStageView");
	}
	
	void OnMsgPostViewPrev() {
		gameObject.SetActiveRecursively(false);
	}
	
	void OnMsgEascpe() {
		// Only while the board rests in view.
		if (Vector3.zero != container.transform.localPosition) {
			return;
		}
		OnBtnViewPrev();
	}
}
