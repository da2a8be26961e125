/*
 * Runs a step-by-step popcorn-making scene. The player picks up to three cobs from a basket and
 * peels them, husks kernels into a bowl, dyes them with a colour bottle and a mix stick, pops them
 * in a machine, scoops them into a box, decorates it, and ends on an eat page. Each step finishes
 * by wiring the next step's handler onto a button click, a CollisionTriggerTool hover event, a
 * UGUIDrag begin-drag action or the shared next button, so progress runs as a chain of DOTween
 * OnComplete callbacks and coroutines. Shared counters carry the chain: corns shrinks as cobs
 * reach the plate, c_withoutL and cobsToHusk track husked layers polled in Update, scooptime
 * counts scoops, and barIndex or rainbowIndex select the decoration bar on screen. isInLevel3
 * switches between the plain flow and a rainbow variant with ears, eyes and horn decorations.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Plugins.Core.PathCore;
using System;
using UnityEngine.EventSystems;

namespace Level1
{
	/// <summary>
	/// bg and container are used below but not declared here, so they come from
	/// BaseGameViewController, along with the OnGameDone and OnAllToolsDone hooks overridden at the
	/// end.
	/// </summary>
	public class GameViewController : BaseGameViewController
	{
		//Zoom
		public float timecontroller = 1f;
		/// <summary>
		/// Only its presence matters: CheckLevel sets isInLevel3 to true when this is assigned and
		/// to false when it is null or destroyed.
		/// </summary>
		public FU level3fu;
		//生成玉米
		public Transform shopBtn;
		/// <summary>
		/// Cobs still in the basket, with index 0 always the cob being handled. StartGame reacts to
		/// a count of 3, 2 or 1, and PlateBack removes the front entry each round and sets the list
		/// to null once it is empty.
		/// </summary>
		public List<Transform> corns = new List<Transform>();
		/// <summary>
		/// Kernel transforms of the husked layer currently shown, filled by StartHusking and
		/// cleared in Update each time a layer's kernel total is reached.
		/// </summary>
		private List<Transform> C_corns = new List<Transform>();
		/// <summary>
		/// The three husked-layer objects taken from step2's first three children, consumed
		/// front-first: Update slides index 0 away and removes it when its kernels are done.
		/// </summary>
		private List<Transform> c_withoutL = new List<Transform>();
		private bool isInLevel3 = false;
		/// <summary>
		/// Counts down 3, 2, 1, 0 alongside the Allgrain totals checked in Update, so each layer's
		/// completion is handled only once even though Update runs every frame.
		/// </summary>
		private int cobsToHusk = 3;
		//剥玉米
		private int peeltime = 1;
		[Space]
		public ParticleSystem sugarParticle;
		public ParticleSystem chooseStar;
		public ParticleSystem colorfstart;
		public ParticleSystem smallstar;
		public ParticleSystem star;
		public Transform make;
		Button topBtn;
		Transform step1;
		Transform basket;
		Transform plate;
		Transform bowl;
		Transform step2;
		Transform searchGrain;
		Transform step3;
		public Transform colorBoard;

		//取色子
		GameObject t_Grains;
		public List<Transform> Bottles = new List<Transform>();
		Transform mix;
		Transform machine;
		Transform machineBtn;
		Transform oil;
		Transform sugar;
		/// <summary>
		/// Lower-case colour name set in PutColorIn, later used by DecoratComplete as a child name
		/// under the box's corns node.
		/// </summary>
		private string colorstr = "";
		/// <summary>
		/// Set when WaitStirFinish starts. Later mix-stick hovers still re-shake the kernels in
		/// ChangeColor but do not start a second stir coroutine, since nothing here clears the
		/// flag.
		/// </summary>
		private bool corIsOn = false;
		Transform scoop;
		Transform scooppiece;
		/// <summary>
		/// Starts at 1 and is incremented before use in AutoScoop, so the first scoop sees 2. The
		/// fourth scoop raises it to 5, which passes the greater-than-4 test and ends scooping.
		/// </summary>
		private int scooptime = 1;
		//bowl
		private Transform p_bowl;
		//decoration

		public Transform decoration;
		public Transform boxBar;
		public Transform flagBar;
		public Transform pasterBar;
		public Transform sodaBar;
		public Transform toysBar;
		public Transform candyBar;
		/// <summary>
		/// Plain-flow decoration bars in display order. barIndex indexes into this array, and
		/// FindBarsChild binds every child icon of each bar.
		/// </summary>
		Transform[] bars;
		public Transform RainbowDec;
		public Transform earBar;
		public Transform eyesBar;
		public Transform hornBar;
		/// <summary>
		/// Level 3 counterpart of bars. It is built in Awake only when isInLevel3 is already true,
		/// so in the plain flow it stays null and only the plain branches read bars.
		/// </summary>
		private Transform[] rainbowBars;
		Transform ears;
		Transform eyes;
		Transform horn;
		private Transform box;
		private Transform flag;
		private Transform paster;
		private Transform soda;
		private Transform toys;
		private Transform candy;
		public Sprite[] earTexture;
		public Sprite[] eyeTexture;
		public Sprite[] hornTexture;
		public Sprite[] boxTexture;
		public Sprite[] flagTexture;
		public Sprite[] pasterTexture;
		public Sprite[] sodaTexture;
		public Sprite[] toysTexture;
		public Sprite[] candyTexture;
		//取色板块sprite
		public Sprite[] colorCornSprite;
		/// <summary>
		/// Index 0 is the cob sprite used by Choosecorn, and indices 1 to 6 are the successive peel
		/// stages shown by PeelOff1.
		/// </summary>
		public Sprite[] replacePic;
		/// <summary>
		/// PutColorIn maps Purple, Blue, Red and Green to indices 0 to 3 for the machine button
		/// sprite. In level 3, MachineOn picks a random entry for each popped piece.
		/// </summary>
		public Sprite[] rb_Popcorn;//彩色爆米花
		private GameObject cornWithGrain;
		/// <summary>
		/// Index of the next plain bar to show. Decleration shows bar 0 and bumps it to 1,
		/// ResetPreBar shows and bumps it, and BeforeBarShow steps it back by one.
		/// </summary>
		private int barIndex = 0;
		/// <summary>
		/// Rainbow-flow counterpart of barIndex. It follows the same show-then-increment pattern
		/// across the four rainbowBars.
		/// </summary>
		private int rainbowIndex = 0;
		//internal
		public Vector3 initalBasketPos;
		public Vector3 initalPlatePos;
		Button cornBtn;
		/// <summary>
		/// Selection marker. It is reparented under the chosen icon at local offset (50, -40), or
		/// parked at world y -10 when an icon named None is picked.
		/// </summary>
		public Transform BtnChose;
		public Transform GreenBtn;

		/// <summary>
		/// Fly-in copy for box choices: it takes the chosen sprite, tweens from the icon to the
		/// box, and is then parked again at (0, -8) with half scale.
		/// </summary>
		public Transform boxFront;
		/// <summary>
		/// Fly-in copy for flag choices. It is reparked at (0, -9) with half scale after each
		/// flight.
		/// </summary>
		public Transform flagFront;
		//nextbtn
		public GameObject nextBtn;
		/// <summary>
		/// The scoop's Tri child, looked up in OpenAndCornOut.
		/// </summary>
		private Transform tri=null;
		public Transform backBtn;
		/// <summary>
		/// True until the first flag pick. It lets ChangeFlagIcons raise the flag to local y 350
		/// the first time, and again whenever the flag has been lowered below local y -9.
		/// </summary>
		private bool toggl=true;
		//eatpage
		public Transform e_Botton;
		public GameObject tapToEat;
		public GameObject eatPic;
		public GameObject eatPicPop;
		/// <summary>
		/// Caches scene transforms by fixed child index and by name, so the hierarchy under make,
		/// step2, step3, machine, scoop and decoration must keep these names and orders. A renamed
		/// child leaves a null reference that only fails when a later step uses it. CheckLevel runs
		/// first because the isInLevel3 branch below depends on it.
		/// </summary>
		private void Awake(){
			CheckLevel ();
			bars = new Transform[]{ boxBar, flagBar, pasterBar, sodaBar, toysBar, candyBar };
			// Applies timecontroller to Time.timeScale. Default DOTween tweens and WaitForSeconds
			// both run on scaled time, so this value scales every animation and delay in the
			// scene; 1 leaves speed unchanged.
			Time.timeScale = timecontroller;
			topBtn = make.Find ("TopBtn").GetComponent<Button> ();
			// Disabled here; Husking enables topBtn and wires it to StartHusking when a husked
			// layer is ready.
			topBtn.enabled = false;
			//step1//取玉米
			step1 = make.GetChild (0);
			//step2//剥玉米
			step2 = make.GetChild (1);
			//step3//制作
			step3 = make.GetChild (2);
			// The first three children of step2 are the husked layers. They stay hidden until
			// StartHusking shows them one at a time above the bowl.
			for (int i = 0; i < 3; i++)
			{
				c_withoutL.Add (step2.GetChild (i));
				c_withoutL [i].gameObject.SetActive (false);
			}
			searchGrain = step2.Find ("SearchGrain");
			searchGrain.gameObject.SetActive (false);
			machine = step3.Find ("Machine");
			machineBtn = machine.Find ("MachineBtn");
			oil = step3.Find ("OilBottle");
			sugar = step3.Find ("Sugar");
			mix = step3.Find ("MixStick");
			scoop = step3.Find ("Scoop");
			scooppiece = scoop.Find ("Piece");
			p_bowl = step3.Find ("PurpleBowl");
			// Ears, eyes and horn exist only in the rainbow decoration, so they are looked up only
			// when level3fu is assigned.
			if (isInLevel3)
			{
				rainbowBars = new Transform[]{ boxBar, earBar, eyesBar, hornBar };
				ears = RainbowDec.Find ("Ears");
				eyes = RainbowDec.Find ("Eyes");
				horn = RainbowDec.Find ("Horn");
			} else
			{
				//装饰
			}
			// The box, flag, paster, soda, toys and candy are looked up in both flows; the plain
			// decoration handlers move and re-sprite them.
			box = decoration.Find ("Box");
			flag = decoration.Find ("Flag");
			paster = decoration.Find ("Paster");
			soda = decoration.Find ("Soda");
			toys = decoration.Find ("Toys");
			candy = decoration.Find ("Candy");
			plate = step1.Find ("Plate");
			basket = step1.Find ("Basket");

			bowl = step2.Find ("Bowl");
			initalBasketPos = basket.localPosition;
			// Popcorn prefab loaded from a Resources folder; MachineOn instantiates it 80 times.
			t_Grains = Resources.Load<GameObject> ("Grain");
		}

		/// <summary>
		/// StartGame calls this again, so the flag follows level3fu even if that field is assigned
		/// after Awake.
		/// </summary>
		private void CheckLevel(){
			if (this.level3fu) {
				isInLevel3 = true;
			} else {
				isInLevel3 = false;
			}
		}

		/// <summary>
		/// Entry point for each cob. With 3 cobs left it plays the intro zoom and lowers the
		/// basket, then arms it after the 3 s tween. With 2 or 1 left, PlateBack has already
		/// returned the basket, so only a voice cue plays before it is armed at once.
		/// </summary>
		public void StartGame(){
			CheckLevel ();
			if (corns.Count == 3) {
				// A yoyo tween with 2 loops zooms bg to 1.5 over 2 s and then back over 2 s.
				bg.DOScale (Vector3.one * 1.5f, 2f).SetLoops (2, LoopType.Yoyo);
				Tweener basketTween = basket.DOLocalMoveY (-900f, 3f).SetDelay(1f);
				AudioManager.Instance.PlaySoundEffect("Sounds/basket", 1f, 1f);
				basketTween.OnComplete (() => {
					AudioManager.Instance.PlaySoundEffect("voice/5");
					//帮我
					ShowHandClickTip(basket.position);
					// Each call adds another listener to the basket button; Choosecorn removes all
					// of them once the plate has finished moving.
					basket.GetComponent<Button> ().onClick.AddListener (() => {
						Choosecorn ();
					});
				});
			} else {
				if (corns.Count == 2) {
					AudioManager.Instance.PlaySoundEffect ("voice/6");
					//能帮我更多吗
				}
				if (corns.Count == 1) {
					AudioManager.Instance.PlaySoundEffect ("voice/7");
					//所有好孩子有糖果吃
				}
				ShowHandClickTip(basket.position);
				basket.GetComponent<Button> ().onClick.AddListener (() => {
					Choosecorn ();
				});
			}
		}

		private void Update(){
			if (c_withoutL.Count != 0) {
				// The kernel counts 39, 78 and 117 are running totals in Allgrain, one per husked
				// layer (3 x 39 = 117). The cobsToHusk guard makes each branch fire once; a layer whose
				// kernel count is not exactly 39 would stall husking, since the equality tests are
				// never met.
				if (bowl.Find ("Allgrain").childCount == 39 && cobsToHusk == 3)
				{
					// Husking(3) and Husking(2) arm topBtn to show the next layer, while
					// Husking(1) marks the last layer and moves on to colouring, or straight to
					// the machine in level 3.
					cobsToHusk--;
					c_withoutL [0].DOLocalMoveX (-1000, 1f).SetDelay (1f);
					c_withoutL.RemoveAt (0);
					AudioManager.Instance.PlaySoundEffect ("va/cool1");
					C_corns.Clear ();//防止重复调用
					StopCoroutine ("Husking");
					StartCoroutine (Husking (3));
				} else if (bowl.Find ("Allgrain").childCount == 78 && cobsToHusk == 2)
				{
					cobsToHusk--;
					c_withoutL [0].DOLocalMoveX (-1000, 1f).SetDelay (1f);
					c_withoutL.RemoveAt (0);
					AudioManager.Instance.PlaySoundEffect ("va/surprise");
					C_corns.Clear ();//防止重复调用
					StopCoroutine ("Husking");
					StartCoroutine (Husking (2));
				} else if (bowl.Find ("Allgrain").childCount == 117 && cobsToHusk == 1)
				{
					cobsToHusk--;
					c_withoutL [0].DOLocalMoveX (-1000, 1f).SetDelay (1f);
					c_withoutL.RemoveAt (0);
					AudioManager.Instance.PlaySoundEffect ("va/awsome");
					C_corns.Clear ();//防止重复调用
					StopCoroutine ("Husking");
					StartCoroutine (Husking (1));
				}
			}
		}

		/// <summary>
		/// Takes the front cob out of the basket into step1 and moves the basket and plate aside at
		/// half scale. The cob is armed for peeling only when the plate's scale tween ends.
		/// </summary>
		public void Choosecorn(){
			HideHandTip();
			AudioManager.Instance.PlaySoundEffect("Sounds/corn");
			cornBtn = corns[0].GetComponent<Button>();
			corns [0].SetParent (step1, true);
			corns [0].DOLocalMove (new Vector3 (0, -950, 0), .5f);
			corns [0].GetComponent<Image> ().sprite = replacePic [0];
			corns [0].GetComponent<Image> ().SetNativeSize ();
			corns [0].DOLocalRotate (Vector3.zero, .5f);
			// Drawn above its siblings so the cob appears in front of the basket and the plate.
			corns [0].SetAsLastSibling ();
			basket.DOLocalMove (new Vector3 (188f, -738f, 0), 1f);
			basket.DOScale (.5f, 1f);
			plate.DOLocalMoveX (-223, 1f).SetEase(Ease.OutBack).OnComplete (() => {
				initalPlatePos = plate.position;
			});
			plate.DOScale (Vector3.one * .5f, 1f).OnComplete (() => {
				ShowHandClickTip(corns[0].position);
				cornBtn.onClick.AddListener (() => {
					PeelOff1 ();
				});
				basket.GetComponent<Button>().onClick.RemoveAllListeners();
			});
		}

		/// <summary>
		/// Each click shows the next peel stage from replacePic, starting at index peeltime, which
		/// begins at 1. After the sixth click peeltime reaches 7: a praise line plays according to
		/// how many cobs remain, peeltime resets to 1 for the next cob, and the cob rotates before
		/// its click is switched to CornToPlate.
		/// </summary>
		public void PeelOff1(){
			HideHandTip();
			smallstar.transform.position = corns[0].position;
			AudioManager.Instance.PlaySoundEffect("Sounds/leaf");
			corns [0].GetComponent<Image> ().sprite = replacePic [peeltime];
			corns [0].GetComponent<Image> ().SetNativeSize ();
			corns [0].localScale = Vector3.one;
			smallstar.Play ();
			AudioManager.Instance.PlaySoundEffect("Sounds/smallcolorfulstar_explode");
			peeltime++;
			if (peeltime == 7) {
				switch (corns.Count) {
				case 3:
					AudioManager.Instance.PlaySoundEffect ("vo/great");
					break;
				case 2:
					AudioManager.Instance.PlaySoundEffect ("vo/wonderful");
					break;
				case 1:
					AudioManager.Instance.PlaySoundEffect ("vo/welldone");
					break;
				}
				peeltime = 1;
				// The button is disabled during the 0.75 s rotation, so clicks made meanwhile do
				// not start a new peel cycle on the finished cob.
				cornBtn.enabled = false;
				corns [0].DOLocalRotate (new Vector3 (0, 0, -90), .75f).OnComplete (() => {
					cornBtn.enabled = true; //这里开启是为了取色子完成后,玉米可以回到篮子中(再确认下)
					// Clearing the listeners removes PeelOff1, so the next click reaches only
					// CornToPlate.
					cornBtn.onClick.RemoveAllListeners ();
					ShowHandClickTip(corns[0].position);
					cornBtn.onClick.AddListener (() => {
						CornToPlate ();
					});
				});
			}
		}

		/// <summary>
		/// 剥玉米结束调用
		/// </summary>
		private void CornToPlate(){
			// Stacks the finished cob on the plate at a 30-unit offset per earlier cob: (0, 0)
			// with 3 cobs left, (-30, 30) with 2 and (-60, 60) with 1.
			corns [0].GetComponent<Button> ().enabled = false;
			HideHandTip();
			plate.SetAsFirstSibling ();
			corns[0].DOScale (Vector3.one * 0.75f, 1f);
			corns [0].SetParent (plate, true);
			AudioManager.Instance.PlaySoundEffect ("Sounds/cornback");
			if (corns.Count == 3) {
				corns[0].DOLocalMove (Vector3.zero, 0.4f);
			} else if (corns.Count == 2) {
				corns [0].DOLocalMove (new Vector3 (-30, 30), 0.4f);
			} else if (corns.Count == 1) {
				corns [0].DOLocalMove (new Vector3 (-60, 60), 0.4f);
			}
			corns [0].SetAsFirstSibling ();
			// PlateBack runs last because it removes corns[0], and the count checked above must
			// still include this cob.
			PlateBack ();
		}
		/// <summary>
		/// 判断下一步是否进入剥玉米
		/// </summary>
		private void PlateBack(){
			// After the front cob is removed, an empty list sends the basket away, slides the bowl
			// in and offers the first husked layer. Otherwise the basket returns to centre at full
			// size and StartGame runs for the next cob.
			corns.RemoveAt (0);
			if (corns.Count == 0) {
				plate.DOScale (Vector3.one * .5f, 1f).OnComplete (() => { 
					basket.DOLocalMoveX (basket.localPosition.x + 1000, 1f).SetEase (Ease.InBack).OnComplete (() => {
						basket.gameObject.SetActive (false);
						AudioManager.Instance.PlaySoundEffect("voice/8");
						bowl.DOLocalMoveX (-15f, 1f).SetEase (Ease.OutBack);
						StartCoroutine (Husking (3));
						// From here on corns is null, so Choosecorn and StartGame cannot run again
						// in this play.
						corns = null;
					});
				});
			}
			else{
				basket.DOScale (Vector3.one, 2f).SetDelay (1f);
				basket.DOLocalMove (new Vector3 (0, -900, 0), 2f).SetDelay(1f).OnComplete(()=>{
					StartGame();
				});
			}
		}
		/// <summary>
		/// 剥玉米
		/// </summary>
		/// <param name="index">Index.</param>
		private IEnumerator Husking(int index){
			// Any index other than 1 waits a second and arms topBtn to show the next layer. Index
			// 1 means the last layer is done: level 3 hides the plate and mix stick, plays a star
			// burst and goes to MachineIn, while the plain flow brings in the colour board.
			if (index == 1) {
				if (this.isInLevel3) {
					this.c_withoutL.Clear ();
					this.plate.DOBlendableLocalMoveBy (new Vector3 (-500f, 0f, 0f), 1f);
					this.searchGrain.gameObject.SetActive (false);
					mix.gameObject.SetActive (false);
					yield return new WaitForSeconds (2f);
					star.transform.position = bowl.position;
					star.Play ();
					AudioManager.Instance.PlaySoundEffect ("Sounds/star");
					bg.DOScale (Vector3.one * 1.5f, 1.5f).SetLoops (2, LoopType.Yoyo);
					yield return new WaitForSeconds (2f);
					MachineIn ();
				} else {
					//最后一根
					this.c_withoutL.Clear ();
					yield return new WaitForSeconds (0.5f);
					this.plate.DOBlendableLocalMoveBy (new Vector3 (-500f, 0f, 0f), 0.5f).OnComplete (delegate() {
						this.searchGrain.gameObject.SetActive (false);
						AudioManager.Instance.PlaySoundEffect ("voice/9", 1f, 1.5f);
						bowl.DOLocalMoveX (bowl.position.x + 50f, 0.5f).SetDelay (0.5f);
						colorBoard.DOLocalMoveX (470f, 0.6f).OnComplete (() => {
							//取色
							ShowUITips(colorBoard.position + Vector3.up * 3f, bowl.position + Vector3.up * 2f, 1f);
							// The bowl's collider stays on from here until WaitStirFinish turns it
							// off after stirring.
							bowl.GetComponent<BoxCollider2D>().enabled = true;
						});
					});
					// GetColor runs at once rather than in the tween callback, so the bottle
					// listeners are in place before the board finishes sliding in.
					GetColor ();
					yield return null;
				}
			} else {
				yield return new WaitForSeconds (1f);
				ShowHandClickTip(plate.position);
				topBtn.enabled = true;
				topBtn.gameObject.SetActive(true);
				// Cleared before adding, so a topBtn click starts exactly one StartHusking.
				topBtn.onClick.RemoveAllListeners();
				topBtn.onClick.AddListener(() => {
					StartHusking();
				});
			}
		}

		/// <summary>
		/// Destroys the plate's first child, then shows the next husked layer above the bowl. Its
		/// kernels are turned into Grain-tagged trigger colliders, and searchGrain is shown.
		/// </summary>
		private void StartHusking () {
			HideHandTip();
			topBtn.onClick.RemoveAllListeners();
			topBtn.gameObject.SetActive(false);
			// This runs before the Count check, so a plate child is destroyed even when no layer
			// is left.
			Destroy(plate.GetChild(0).gameObject);
			if (c_withoutL.Count == 0) {
				//当时没有玉米剩余时执行				
			}
			else {
				//展示下一层的玉米
				c_withoutL[0].gameObject.SetActive(true);
				c_withoutL [0].localPosition = bowl.localPosition + new Vector3(-180f, 340f, 0);
				// Kernel images sit under child 1 of the layer, one level further down at child 0
				// of each grandchild.
				for (int i = 0; i < c_withoutL [0].GetChild(1).childCount; i++) {
					C_corns.Add(c_withoutL [0].GetChild (1).GetChild (i).GetChild (0));
				}
				BoxCollider2D collider = null;
				// The loop starts at 1, so the first collected kernel gets no tag or collider.
				for (int i = 1; i < C_corns.Count; i++) {
					C_corns [i].gameObject.tag = "Grain";
					// Each trigger collider is 18 by 18 units.
					C_corns [i].gameObject.AddComponent<BoxCollider2D> ().size = new Vector2 (18f, 18f);//设置玉米碰撞器为18,18
					collider = C_corns [i].gameObject.GetComponent<BoxCollider2D>();
					collider.isTrigger = true;
				}
				ShowUITips(c_withoutL[0].position, c_withoutL [0].position + Vector3.right * 2f, 1f);
				StartCoroutine (AutoHideUIhand ());
				searchGrain.gameObject.SetActive (true);
			}
		}

		/// <summary>
		/// Hides the drag hint 1.5 s after StartHusking shows it.
		/// </summary>
		private IEnumerator AutoHideUIhand()
		{
			yield return new WaitForSeconds(1.5f);
			HideUITips();
		}
		/// <summary>
		/// 取色盘
		/// </summary>
		private void GetColor(){
			// Each bottle's hover event calls PutColorIn with that bottle's own tool, name and
			// parent. Listeners are added, not replaced.
			foreach (Transform item in Bottles) {
				item.GetComponent<CollisionTriggerTool> ().onHoverCollisionsEvt.AddListener (() => {
					PutColorIn (item.GetComponent<CollisionTriggerTool>(), item.name, item.parent);
				});
			}
		}

		/// <summary>
		/// Turns off dragging on every bottle so only one colour is poured. It then maps the bottle
		/// name to a water effect, a machine-button sprite, an index into colorCornSprite and
		/// colorstr. For example, Red gives rb_Popcorn[2], colorIndex 1 and colorstr red. A name
		/// outside the four cases leaves go null and colorIndex -1.
		/// </summary>
		private void PutColorIn(CollisionTriggerTool tool, string bottleName, Transform parent){
			HideUITips();
			int colorIndex = -1;
			foreach (Transform bottle in Bottles) {
				bottle.GetComponent<CollisionTriggerTool>().SetDragEnable(false);
			}
			Transform go = null;
			switch (bottleName) {
				case "Green":
					go = colorBoard.Find ("Water").Find ("Green");
					machineBtn.GetComponent<Image> ().sprite = rb_Popcorn[3];
					colorIndex = 0;
					colorstr = "green";
					break;
				case "Red":
					go = colorBoard.Find ("Water").Find ("Red");
					machineBtn.GetComponent<Image> ().sprite = rb_Popcorn[2];
					colorIndex = 1;
					colorstr = "red";
					break;
				case "Blue":
					go = colorBoard.Find ("Water").Find ("Blue");
					machineBtn.GetComponent<Image> ().sprite = rb_Popcorn[1];
					colorIndex = 2;
					colorstr = "blue";
					break;
				case "Purple":
					go = colorBoard.Find ("Water").Find ("Purple");
					machineBtn.GetComponent<Image> ().sprite = rb_Popcorn[0];
					colorIndex = 3;
					colorstr = "purple";
					break;
			}
			// The bottle moves over the bowl and tilts 135 degrees. The coloured water then
			// appears just below-left of it, fades and sinks 40 units over 2 s. After that the
			// bottle returns and stirring starts with the captured colorIndex.
			tool.transform.DOMove (new Vector3 (0, 1.9f), 0.5f).OnComplete (delegate() {
				tool.transform.DOLocalRotate (Vector3.forward * 135, 0.5f).OnComplete (delegate() {
					go.position = tool.transform.position + new Vector3 (-0.35f, -0.3f, 0f);
					go.gameObject.SetActive (true);
					AudioManager.Instance.PlaySoundEffect("Sounds/add_color");
					go.GetComponent<Image> ().DOFade (0f, 2f);
					go.DOLocalMoveY (-40, 2f).OnComplete (delegate() {
						//隐藏色盘,移回篮子
						go.gameObject.SetActive (false);
						tool.drager.BackPosition ();
						//开始搅拌
						StirColor (colorIndex);
					});
				});
			});
		}

		/// <summary>
		/// Slides the board away, eases the bowl back and brings the mix stick in, parenting it
		/// under the bowl's full child. The stick's hover listener passes the chosen colour on to
		/// ChangeColor.
		/// </summary>
		private void StirColor(int colorIndex){
			colorBoard.DOLocalMoveX (100f, 1.5f).SetDelay (0.4f);
			bowl.DOLocalMoveX (bowl.position.x - 50, .5f).SetDelay (0.4f);
			mix.DOLocalMoveX (220f, 1.5f).SetDelay (1.2f).OnComplete (() => {
				//开始拖动搅拌
				AudioManager.Instance.PlaySoundEffect("voice/10");
				//帮我搅拌弄匀
				mix.SetParent (bowl.Find ("full"), true);
			});
			mix.GetComponent<CollisionTriggerTool> ().onHoverCollisionsEvt.AddListener (() => {
				ChangeColor (mix.GetComponent<CollisionTriggerTool> (), colorIndex);
			});
		}

		/// <summary>
		/// Every hover re-shakes each kernel for 4 s and fades it to half alpha, then back to full
		/// after a 2 s delay. Only the first hover starts WaitStirFinish.
		/// </summary>
		private void ChangeColor(CollisionTriggerTool tool, int cIndex){
			tool.transform.SetParent (bowl.Find ("full"), true);
			Transform go = bowl.Find ("Allgrain");
			for (int i = 0; i < go.childCount; i++) {
				go.GetChild(i).DOShakePosition(4f, 1f, 10, 90, false, true);
				go.GetChild (i).GetComponent<Image>().DOFade (.5f, 4f);
				go.GetChild (i).GetComponent<Image> ().DOFade (1f, 3f).SetDelay (2f);
			}
			if (!corIsOn) {
				StartCoroutine (WaitStirFinish (cIndex));
			}
		}

		/// <summary>
		/// Plays three rounds of stirring sound 2 s apart, swapping every kernel to
		/// colorCornSprite[cindex] on the third. It then disables the bowl collider so no more
		/// hovers arrive, plays a star burst, and hands the next button to MachineIn, about 8.1 s
		/// after it started.
		/// </summary>
		private IEnumerator WaitStirFinish(int cindex){
			corIsOn = true;
			Transform all = bowl.Find ("Allgrain");
			//伴随音效一起变色
			AudioManager.Instance.PlaySoundEffect("Sounds/stir");
			AudioManager.Instance.PlaySoundEffect("Sounds/stir", 1f, 1f);
			yield return new WaitForSeconds (2f);
			//roud2
			AudioManager.Instance.PlaySoundEffect("Sounds/stir");
			AudioManager.Instance.PlaySoundEffect("Sounds/stir", 1f, 1f);
			yield return new WaitForSeconds (2f);
			//round3
			AudioManager.Instance.PlaySoundEffect("Sounds/stir");
			AudioManager.Instance.PlaySoundEffect("Sounds/stir", 1f, 1f);
			for (int i = 0; i < all.childCount; i++) {
				all.GetChild (i).GetComponent<Image> ().sprite = colorCornSprite [cindex];
			}
			// GetComponents is called on the Allgrain container itself, not on its children, so
			// this fades only images attached to that object.
			UnityEngine.UI.Image[] containerImages = all.GetComponents<Image> ();
			for (int i = 0; i < containerImages.Length; i++) {
				containerImages [i].DOFade (1f, 2f);
			}
			yield return new WaitForSeconds (2f);
			//Fiunsh
			AudioManager.Instance.PlaySoundEffect("Sounds/stir");
			AudioManager.Instance.PlaySoundEffect("Sounds/stir", 1f, 1f);
			yield return new WaitForSeconds (.1f);
			bowl.GetComponent<BoxCollider2D>().enabled = false;
			yield return new WaitForSeconds(1f);
			bg.DOScale (Vector3.one * 1.5f, 1.5f).SetLoops (2, LoopType.Yoyo);
			star.transform.position = bowl.position;
			star.Play ();
			AudioManager.Instance.PlaySoundEffect("Sounds/star");
			AudioManager.Instance.PlaySoundEffect("va/greatjob");
			yield return new WaitForSeconds (1.0f);
			mix.gameObject.SetActive (false);
			NextBtnReset(() => MachineIn());
		}

		//machine&& popcorn
		private void MachineIn(){
			// Also called directly from Husking in level 3, where the next button was never shown;
			// hiding it is then harmless.
			nextBtn.SetActive (false);
			bowl.DOMoveX (-6f, 1f);
			Transform coverBtn = machine.Find ("Cover");
			bowl.DOScale (Vector3.one * .5f, 0.8f).SetDelay(1f);
			machine.DOLocalMoveX (0f, 0.75f).SetDelay(1f).OnComplete (() => {
				bowl.DOLocalMoveY (380f, 1.2f).OnComplete (() => {
					for (int i = 0; i < bowl.Find ("Allgrain").childCount; i++) {
						// A gravity scale of 0.4 lets the kernels settle slowly inside the raised
						// bowl.
						bowl.Find ("Allgrain").GetChild (i).GetComponent<Rigidbody2D> ().gravityScale = .4f;
					}
				});
				ShowHandClickTip(coverBtn.position + new Vector3(-1f, 2f, 0));
				coverBtn.SetAsLastSibling ();
				// A new Button is added to the cover here; its click opens the lid.
				coverBtn.gameObject.AddComponent<Button> ().onClick.AddListener (() => {
					OpenLid ();
				});
			});
		}

		/// <summary>
		/// Slides the cover off and hides the bowl's shadow. It then turns on the colliders of the
		/// machine's first three children and makes the bowl clickable for CornsOperation.
		/// </summary>
		private void OpenLid(){
			AudioManager.Instance.PlaySoundEffect("Sounds/open_lid");
			HideHandTip();
			machine.Find ("Cover").DOMoveX (10f, 1f).OnComplete (() => {
				bowl.Find("B_shadow").GetComponent<Image>().enabled = false;
				//打开盖子后,碗回到正常位置
				bowl.DOLocalMoveX (0f, 2f).OnComplete (() => {
					AudioManager.Instance.PlaySoundEffect("voice/11");
					//大家好
					for (int i = 0; i < 3; i++) {
						machine.GetChild (i).GetComponent<BoxCollider2D> ().enabled = true;
					}
					ShowHandClickTip(bowl.position);
					bowl.gameObject.AddComponent<Button> ().onClick.AddListener (() => {
						CornsOperation ();
					});
				});
			});
		}

		/// <summary>
		/// Pours the kernels: the bowl rises, is reparented under machine/Full and tilts 150
		/// degrees over 2 s.
		/// </summary>
		private void CornsOperation(){
			HideHandTip();
			bowl.gameObject.GetComponent<Button> ().enabled = false;
			bowl.DOLocalMoveY (410f, .5f).OnComplete (() => {
				bowl.SetParent (machine.Find ("Full"), true);
				bowl.SetAsFirstSibling ();
				AudioManager.Instance.PlaySoundEffect("Sounds/pour_kernels");
				bowl.DOLocalRotate (new Vector3 (0f, 0f, 150f), 2f).OnComplete (() => {
					// Allgrain moves under Full before the bowl slides away and is hidden, so the
					// kernels stay in the machine.
					bowl.Find ("Allgrain").SetParent (machine.Find ("Full"), true);
					bowl.DOLocalMoveX (500f, 1.5f).SetDelay (1.1f).OnComplete (() => {
						bowl.gameObject.SetActive (false);
					});
					//Oil
					oil.DOLocalMoveX (0f, 2f).SetDelay (1.2f).OnComplete (() => {
						ShowHandClickTip(oil.position);
						oil.gameObject.AddComponent<Button> ().onClick.AddListener (() => {
							OilOperation ();
						});
					});
				});
			});
		}

		/// <summary>
		/// The tilt and the 2 s content fade run in parallel. flowOil is reparented to machine/back
		/// so it stays put while the bottle leaves. When the content fade ends, the flow is hidden,
		/// the bottle slides out and the sugar slides in.
		/// </summary>
		private void OilOperation(){
			HideHandTip();
			oil.gameObject.GetComponent<Button> ().enabled = false;
			//油瓶做出动作
			Transform flowOil = oil.Find ("FlowOil");
			oil.DOLocalMoveY (350f, .5f).OnComplete (() => {
				oil.DOLocalRotate (Vector3.back * 100f, .75f).OnComplete (() => {
					AudioManager.Instance.PlaySoundEffect("Sounds/add_oil");
					flowOil.gameObject.SetActive (true);
					flowOil.SetParent (machine.Find ("back"), true);
					flowOil.localEulerAngles = Vector3.zero;
					flowOil.localPosition = new Vector3 (0f, 200f, 0f);
					flowOil.GetComponent<Image> ().DOFade (0f, 3f);


				});
				oil.Find ("Content").GetComponent<Image> ().DOFade (0f, 2f).OnComplete (() => {
					flowOil.gameObject.SetActive (false);
					oil.DOLocalMoveX (500f, 1f).OnComplete (() => {
						sugar.DOLocalMoveX (10f, 1f).OnComplete (() => {
							ShowHandClickTip(sugar.position);
							sugar.gameObject.AddComponent<Button> ().onClick.AddListener (() => {
								SugarOperation ();
							});
						});
					});
				});
			});
		}

		/// <summary>
		/// Shakes the sugar for 3 s while SugarP shows the particle for 1.5 s. After the same 3 s
		/// delay the sugar leaves and the machine button becomes the trigger for SwitchOn.
		/// </summary>
		private void SugarOperation(){
			HideHandTip();
			sugar.gameObject.GetComponent<Button> ().enabled = false;
			sugar.DOLocalMoveY (370f, .5f).OnComplete (() => {
				sugar.DOLocalRotate (Vector3.forward * 120f, 1f).OnComplete (() => {
					StartCoroutine (SugarP ());
					AudioManager.Instance.PlaySoundEffect("Sounds/add_salt");
					sugar.DOShakePosition (3f, 5f, 15).OnComplete (() => {
					});
					sugar.DOLocalMoveX (500f, .75f).SetDelay (3f).OnComplete (() => {
						ShowHandClickTip(machine.Find("MachineBtn").position);
						machineBtn.gameObject.AddComponent<Button> ().onClick.AddListener (() => {
							SwitchOn ();
						});
					});
				});
			});
		}

		/// <summary>
		/// Shows the sugar particle object for 1.5 s of scaled time.
		/// </summary>
		private IEnumerator SugarP(){
			sugarParticle.gameObject.SetActive (true);
			yield return new WaitForSeconds (1.5f);
			sugarParticle.gameObject.SetActive (false);
		}

		/// <summary>
		/// Clears the machine button's listeners, so FinishPop's later click reaches only
		/// OpenAndCornOut. The red button is then reparented into the machine at (-33, -202).
		/// </summary>
		private void SwitchOn(){
			machineBtn.GetComponent<Button>().onClick.RemoveAllListeners();
			machineBtn.gameObject.SetActive (false);
			step3.Find ("BtnRed").SetParent (machine, true);
			machine.Find ("BtnRed").SetAsLastSibling ();
			machine.Find ("BtnRed").localPosition = new Vector3 (-33, -202, 0);
			StartCoroutine (MachineOn ());
		}

		/// <summary>
		/// Spawns 80 popcorn pieces at 0.1 s intervals, about 8 s in total, while the machine
		/// shakes for 10 s. After 3 more seconds FinishPop runs.
		/// </summary>
		private IEnumerator MachineOn(){
			HideHandTip();
			machine.DOShakePosition (10f, 5f, 10, 90f, false, false); // 机器摇晃
			if (this.isInLevel3) {
				AudioManager.Instance.PlaySoundEffect ("voice/15");
			} else {
				AudioManager.Instance.PlaySoundEffect ("voice/14");
			}
			for (int i = 0; i < 80; i++) {	// 生成80个玉米
				// On the thirty-first piece, the kernel container and the three edges are hidden.
				// Transform.Find still finds inactive children, so later pieces keep spawning at
				// M_Edge_b's position.
				if (i == 30) {
					machine.Find ("Full").gameObject.SetActive (false);
					machine.Find ("M_Edge_r").gameObject.SetActive (false);
					machine.Find ("M_Edge_l").gameObject.SetActive (false);
					machine.Find ("M_Edge_b").gameObject.SetActive (false);
				}																													// 生成玉米的坐标
				GameObject go = Instantiate (t_Grains, machine.Find ("M_Edge_b").position, Quaternion.identity, machine.Find ("Full_Body"));
				if (this.isInLevel3) {
					// The integer Random.Range excludes its upper bound, so any rb_Popcorn index
					// can be chosen.
					go.GetComponent<Image> ().sprite = rb_Popcorn [UnityEngine.Random.Range (0, rb_Popcorn.Length)];
				} else {
					// In the plain flow the popcorn copies the machine button sprite set in
					// PutColorIn, so every piece shows the chosen colour.
					go.GetComponent<Image> ().sprite = machineBtn.GetComponent<Image> ().sprite;
				}
				go.GetComponent<Image>().SetNativeSize ();
				// X and y come from two separate GetRandPos samples, so each point lies within the
				// 240 by 240 square around Full_Body's origin rather than the circle. Each piece
				// makes two such 2 s hops.
				go.transform.DOLocalMove (new Vector3 (GetRandPos ().x, GetRandPos ().y, 0f), 2f).OnComplete (delegate {
					go.transform.DOLocalMove (new Vector3 (GetRandPos ().x, GetRandPos ().y, 0f), 2f);
				});
				AudioManager.Instance.PlaySoundEffect("Sounds/popcorn_machine");
				yield return new WaitForSeconds (.1f);
			}
			if (this.isInLevel3) {
				AudioManager.Instance.PlaySoundEffect ("voice/13");
			} 
			yield return new WaitForSeconds(3f);
			FinishPop();
		}
		/// <summary>
		/// 生成玉米的坐标
		/// </summary>
		/// <returns>The random position.</returns>
		private Vector2 GetRandPos(){
			// A uniform point inside a circle of radius 120.
			return UnityEngine.Random.insideUnitCircle * 120f;
		}

		/// <summary>
		/// Raises the machine, then arms two inputs. The scoop's hover event calls AutoScoop, and
		/// the machine button, reactivated at its parent's origin, calls OpenAndCornOut.
		/// </summary>
		private void FinishPop(){
			machine.Find ("BtnRed").gameObject.SetActive (false);
			machine.DOLocalMoveX (-100f, 1.5f);
			machine.DOMoveY (machine.position.y + 1.2f, 1.5f).SetEase (Ease.Linear).OnComplete (() => {
					ShowHandClickTip(machine.position);
					CollisionTriggerTool tool = scoop.GetComponent<CollisionTriggerTool> ();
					tool.onHoverCollisionsEvt.AddListener (() => {
						AutoScoop (tool);
					});
				// SwitchOn hid this button; it comes back here as the trigger to open the glass.
				machineBtn.gameObject.SetActive (true);
				machineBtn.localPosition = Vector3.zero;
				machineBtn.GetComponent<Button>().onClick.AddListener(()=>{
					OpenAndCornOut();
				});
			});
		}
		/// <summary>
		/// Removes the glass and slides the box under the machine, to local x -24 in level 3 or 0
		/// otherwise. The purple bowl is hidden, and the scoop moves in with its UGUIDrag enabled
		/// and HoldCorn on drag start.
		/// </summary>
		private void OpenAndCornOut(){
			HideHandTip();
			machineBtn.gameObject.SetActive(false);
			AudioManager.Instance.PlaySoundEffect("Sounds/open_lid");
			machine.Find ("Glass").DOLocalMoveX (800f, .75f);

			if (isInLevel3) {
			box.DOLocalMoveX (-24, 1f).OnComplete (() => {
				box.SetParent (machine, true);
				box.SetAsFirstSibling ();
			});
			} else {
				box.DOLocalMoveX (0, 1f).OnComplete (() => {
					box.SetParent (machine, true);
					box.SetAsFirstSibling ();

				});
			}
			p_bowl.gameObject.SetActive (false);
			scoop.SetParent (machine, true);
			scoop.SetAsLastSibling ();
			tri = scoop.Find("Tri");
			// The hand hint runs for 3 s from the scoop to the pot.
			scoop.DOLocalMoveX (270f, 1f).OnComplete (() => {
				ShowUITips(scoop.position, machine.Find("Pot").position, 3f);
				scoop.GetComponent<UGUIDrag> ().enabled = true;
				scoop.GetComponent<UGUIDrag> ().OnBeginDragAction += HoldCorn;
			});
		}

		/// <summary>
		/// Each hover of the scoop fills it, empties it into the box and raises the box's fill
		/// level. After the fourth scoop it sends the scoop and machine away and shows the next
		/// button, which starts decoration.
		/// </summary>
		private void AutoScoop(CollisionTriggerTool tool){
			AudioManager.Instance.PlaySoundEffect("Sounds/scoop");
			HideUITips();
			scooptime++;
			// Takes the first popcorn's sprite name with its first 8 characters dropped, and uses
			// it as a child name under the scoop's Piece, so the plain flow shows the scoop piece
			// matching the popcorn colour.
			string pieceName = machine.Find ("Full_Body").GetChild (0).GetComponent<Image> ().sprite.name.Remove (0, 8);
			if (isInLevel3) {
				tool.transform.Find ("Piece").GetComponent<Image> ().DOFade (255f, 1f);
			} else {
				tool.transform.Find ("Piece").Find (pieceName).GetComponent<Image> ().DOFade (255f, 1f);
			}
			// Each scoop destroys the first 20 of the 80 pieces, so four scoops clear them all.
			// Destroy is deferred to the end of the frame, so GetChild(0) to GetChild(19) refer to
			// 20 distinct pieces within this loop.
			for (int i = 0; i < 20; i++) {
				Destroy (machine.Find ("Full_Body").GetChild (i).gameObject);
			}
			tool.SetDragEnable (false);
			if (isInLevel3) {
				tool.transform.DOLocalMove (new Vector3 (100f, -50f, 0f), 1f);
			} else {
				tool.transform.DOLocalMove (new Vector3 (100, 10), 1f);
			}
			tool.transform.DORotate (Vector3.forward * 30f, 1f).SetDelay (.5f).OnComplete (() => {
				tool.transform.Find ("Piece").DOLocalMove (new Vector3 (-100, -70, 0), 1f);
				if (isInLevel3) {
					tool.transform.Find ("Piece").GetComponent<Image> ().DOFade (0f, .2f);
					// In level 3, the box fill scale grows by 0.05 per scoop: scooptime 2, 3 and 4
					// give 0.65, 0.7 and 0.75, and from 5 on it is 0.9.
					if(scooptime > 4) {
						tool.colliders[0].transform.Find ("Piece").DOScale(0.9f, .5f);
					} else {
						tool.colliders[0].transform.Find ("Piece").DOScale(0.6f + (scooptime - 1) * 0.05f, .5f);
					}
					// The level 3 fill rises 50 units per scoop: local y 51, 101, 151 and 201 for
					// scooptime 2 to 5.
					tool.colliders[0].transform.Find ("Piece").DOLocalMoveY (1f + 50f * (scooptime-1), 1f).OnComplete (() => {
						tool.transform.Find ("Piece").localPosition = Vector3.zero;
						tool.transform.localEulerAngles = Vector3.zero;
						tool.SetDragEnable (true);
					});
				} else {
					tool.transform.Find ("Piece").Find (pieceName).GetComponent<Image> ().DOFade (0f, .5f);
					tool.colliders [0].transform.Find ("Piece").Find (pieceName).SetAsLastSibling ();
					// The plain fill rises 40 units per scoop: local y 90, 130, 170 and 210 for
					// scooptime 2 to 5.
					tool.colliders [0].transform.Find ("Piece").DOLocalMoveY (90f + 40f * (scooptime-2), 1f).OnComplete (() => {
						tool.transform.Find ("Piece").localPosition = Vector3.zero + new Vector3 (0f, 10f, 0f);
						tool.transform.Find ("Piece").localScale = Vector3.one * 1.2f;
						tool.transform.localEulerAngles = Vector3.zero;
						tool.SetDragEnable (true);
					});
				}
			});
			// Runs after the fourth scoop, when scooptime is 5.
			if (scooptime > 4) {
				scoop.DOLocalMoveX (800f, .5f).SetDelay (2f).OnComplete (() => {
					box.SetParent (decoration, true);
					box.SetAsFirstSibling ();
					box.DOLocalMoveX (-37, 0.2f);
					box.DOLocalMoveY (0f, 1f).SetDelay (.5f).OnComplete (() => {
						NextBtnReset(() => {
							
							// The ad is shown only when it has not been removed by in-app
							// purchase; decoration starts either way.
							if (!PluginManager.Instance.IsAdRemovedByIAP) {
								PluginManager.Instance.adsPlugin.ShowAd(AdPos.game_vibe_details);
							}
							Decleration();
							LevelPageManager.Instance.PlayQuanpingsmallParticleAt(box.position);
							AudioManager.Instance.PlaySoundEffect("voice/17");
						});
					});
				});
				machine.DOMoveX (20f, 1f).SetDelay (2.5f);
			}
		}
		/// <summary>
		/// Generic parameters let this method group be added to UGUIDrag's begin-drag action. The
		/// arguments are ignored; the scoop is reparented under the box and drawn on top.
		/// </summary>
		private void HoldCorn<T1, T2>(T1 i, T2 j) {
			scoop.SetParent (box, true);
			scoop.SetAsLastSibling ();
		}
		private void ReleaseCorn<T1, T2>(T1 i, T2 j) {
			for (int index = 0; index < scoop.Find ("Tri").childCount; index++) {
				tri.GetComponent<BoxCollider2D> ().enabled = false;
				tri.GetChild(index).GetComponent<Rigidbody2D> ().bodyType = RigidbodyType2D.Dynamic;
				tri.GetChild(index).gameObject.layer = LayerMask.NameToLayer("UI");
				tri.GetChild (index).SetParent (p_bowl, true);
			}
			scoop.DOLocalRotate (Vector3.forward * 60f, 2f);
		}
		/// <summary>
		/// Hides the earlier steps and the next button and binds every decoration icon. Forward is
		/// moved last so the box front draws over its contents.
		/// </summary>
		IEnumerator HideUseLess(){
			step1.gameObject.SetActive (false);
			step2.gameObject.SetActive (false);
			nextBtn.SetActive (false);
			FindBarsChild ();
			box.Find ("Forward").SetAsLastSibling ();
			yield return null;
		}
		/// <summary>
		/// Starts the decoration phase. After the machine slides out, bar 0 of the current flow is
		/// shown and its index advances to 1.
		/// </summary>
		private void Decleration(){
			StartCoroutine (HideUseLess ());
			machine.Find ("Cover").gameObject.SetActive (false);
			machine.DOLocalMoveX (1800f, .5f).OnComplete (()=>{
				AudioManager.Instance.PlaySoundEffect("voice/18", 1f, 1f);
				//棒极了
				if (isInLevel3) {
					Debug.Log (this.isInLevel3);
					LevelPageManager.Instance.uiController.ShowBottomSecondBar (rainbowIndex);
					rainbowIndex++;
				} else {
					LevelPageManager.Instance.uiController.ShowBottomSecondBar (barIndex);
					barIndex++;
				}
			});
		}
		//给每个装饰部件绑监听事件
		private void FindBarsChild(){
			// Binds each child icon of each bar to that bar's name. In level 3 only the four
			// rainbowBars are bound, so the plain bars other than the box bar get no listeners.
			if (isInLevel3) {
				for (int i = 0; i < rainbowBars.Length; i++) {
					for (int j = 0; j < rainbowBars [i].childCount; j++) {
						Addlistener (rainbowBars [i].GetChild (j), rainbowBars [i].name);
					}
				}
			} else {
				for (int i = 0; i < bars.Length; i++) {
					for (int j = 0; j < bars [i].childCount; j++) {
						Addlistener (bars [i].GetChild (j), bars [i].name);
					}
				}
			}
		}

		//给每个部件添加监听
		private void Addlistener(Transform trans, string barName){
			// SendMessage calls a method named Change plus the bar name on this GameObject, so a
			// bar must be named to match a handler. For example, a bar named BoxIcons routes to
			// ChangeBoxIcons. With no matching method, Unity logs an error and nothing changes.
			trans.GetComponent<ToolIconButton> ().onClickEvent.AddListener (() => {					//将物体上的编号发送给对应的方法
				SendMessage ("Change" + barName, trans);																//给对应的类型绑定监听事件
			});
		}

		/// <summary>
		/// Shows the back button and rebinds it to BeforeBarShow, clearing earlier listeners first
		/// so a click steps back only once.
		/// </summary>
		private void BackBtnReset(){
			backBtn.gameObject.SetActive(true);
			if (this.isInLevel3) {
				backBtn.GetComponent<UITouchScale>().onTouchClick.RemoveAllListeners();
				backBtn.GetComponent<UITouchScale> ().onTouchClick.AddListener (() => {
					StartCoroutine (BeforeBarShow ());
				});
			} else {
				backBtn.GetComponent<UITouchScale>().onTouchClick.RemoveAllListeners();
				backBtn.GetComponent<UITouchScale>().onTouchClick.AddListener(() => {
					StartCoroutine (BeforeBarShow ());
				});
			}
		}

		/// <summary>
		/// Steps one bar back. The index already points one past the bar on screen, so the previous
		/// bar is the index minus 2. For example, barIndex 2 while bar 1 is shown reopens bars[0]
		/// and leaves barIndex at 1, so ResetPreBar shows bar 1 again next.
		/// </summary>
		IEnumerator BeforeBarShow(){
			LevelPageManager.Instance.uiController.HideBottomSecondBar(false);
			nextBtn.SetActive (false);
			backBtn.gameObject.SetActive (false);
			yield return new WaitForSeconds (1f);
			if (this.isInLevel3) {
				LevelPageManager.Instance.uiController.ShowBottomSecondBar (rainbowBars [rainbowIndex-2].name);
				rainbowIndex--;
			} else {
				LevelPageManager.Instance.uiController.ShowBottomSecondBar (bars [barIndex-2].name);
				barIndex--;
			}
		}

		/// <summary>
		/// Called through SendMessage with the clicked icon. None drops the ears to world y -10 and
		/// parks the marker. Any other icon moves the marker under it, raises the ears with a star
		/// burst, and swaps in the earTexture whose name, minus its first 4 characters, equals the
		/// icon sprite name minus its first 9. With no match the sprite stays unchanged.
		/// </summary>
		private void ChangeEarsIcons(Transform trans){
			GamePageManager.gamePageInstance.PlayRandomSound ();
			if (trans.gameObject.name == "None") {
				ears.DOMoveY (-10f, .5f);
				BtnChose.position = Vector3.down * 10f;
			} else {
				BtnChose.SetParent (trans, true);
				BtnChose.localPosition = new Vector3 (50f, -40f, 0f);
				BtnChose.localScale = Vector3.one;
				ears.DOLocalMoveY (93, 1f).OnComplete (() => {
					colorfstart.transform.position = ears.position;
					colorfstart.Play ();
					AudioManager.Instance.PlaySoundEffect ("Sounds/colorfulstar_explode");
				});
				string tempName = trans.GetComponent<Image> ().sprite.name;
				tempName = tempName.Remove (0, 9);
				for (int i = 0; i < earTexture.Length; i++) {
					string matching = earTexture [i].name;
					matching = matching.Remove (0, 4);
					if (matching.Equals (tempName)) {
						ears.GetComponent<Image> ().sprite = earTexture [i];
						ears.GetComponent<Image> ().SetNativeSize ();
						break;
					}
				}
			}
			// Shows the next button after the first choice on a bar and binds it to PreBarHide;
			// later choices on the same bar leave it as it is.
			if(!nextBtn.activeSelf)
				NextBtnReset(PreBarHide);
		}
		/// <summary>
		/// Works like ChangeEarsIcons, moving the eyes to local y -100 and matching names with 9
		/// and 4 leading characters dropped.
		/// </summary>
		private void ChangeEyesIcons(Transform trans){
			GamePageManager.gamePageInstance.PlayRandomSound ();
			if (trans.gameObject.name == "None") {
				eyes.DOMoveY (-10f, .5f);
				BtnChose.position = Vector3.down * 10f;
			} else {
				eyes.DOLocalMoveY (-100, 1f).OnComplete (() => {
					colorfstart.transform.position = eyes.position;
					colorfstart.Play ();
					AudioManager.Instance.PlaySoundEffect ("Sounds/colorfulstar_explode");
				});
				BtnChose.SetParent (trans, true);
				BtnChose.localPosition = new Vector3 (50f, -40f, 0f);
				BtnChose.localScale = Vector3.one;

				string tempName = trans.GetComponent<Image> ().sprite.name;
				tempName = tempName.Remove (0, 9);
				for (int i = 0; i < eyeTexture.Length; i++) {
					string matching = eyeTexture [i].name;
					matching = matching.Remove (0, 4);
					if (matching.Equals (tempName)) {
						eyes.GetComponent<Image> ().sprite = eyeTexture [i];
						eyes.GetComponent<Image> ().SetNativeSize ();
						break;
					}
				}
			}
			if(!nextBtn.activeSelf)
				NextBtnReset(PreBarHide);
		}
		/// <summary>
		/// Works like ChangeEarsIcons, raising the horn to local y 165 and matching names with 10
		/// and 5 leading characters dropped.
		/// </summary>
		private void ChangeHornIcons(Transform trans){
			GamePageManager.gamePageInstance.PlayRandomSound ();
			if (trans.gameObject.name == "None") {
				horn.DOMoveY (-10f, .5f);
				BtnChose.position = Vector3.down * 10f;
			} else {
				horn.DOLocalMoveY (165, 1f).OnComplete (() => {
					colorfstart.transform.position = horn.position;
					colorfstart.Play ();
					AudioManager.Instance.PlaySoundEffect ("Sounds/colorfulstar_explode");
				});
				BtnChose.SetParent (trans, true);
				BtnChose.localPosition = new Vector3 (50f, -40f, 0f);
				BtnChose.localScale = Vector3.one;
				string tempName = trans.GetComponent<Image> ().sprite.name;
				tempName = tempName.Remove (0, 10);
				for (int i = 0; i < hornTexture.Length; i++) {
					string matching = hornTexture [i].name;
					matching = matching.Remove (0, 5);
					if (matching.Equals (tempName)) {
						horn.GetComponent<Image> ().sprite = hornTexture [i];
						horn.GetComponent<Image> ().SetNativeSize ();
						break;
					}
				}
			}
			if(!nextBtn.activeSelf)
				NextBtnReset(PreBarHide);
		}
		/// <summary>
		/// None restores boxTexture[0] on the box front. Other icons match with 9 and 4 characters
		/// dropped, and the new sprite first flies in on boxFront before Forward changes.
		/// </summary>
		private void ChangeBoxIcons(Transform trans){

			GamePageManager.gamePageInstance.PlayRandomSound ();
			if (trans.gameObject.name == "None") {
				box.Find ("Forward").GetComponent<Image>().sprite = boxTexture [0];
				BtnChose.position = Vector3.down * 10f;
			} else {
				BtnChose.SetParent (trans, true);
				BtnChose.localPosition = new Vector3 (50f, -40f, 0f);
				BtnChose.localScale = Vector3.one ;
				string tempName = trans.GetComponent<Image> ().sprite.name;
				tempName = tempName.Remove (0, 9);

				for (int i = 0; i < boxTexture.Length; i++) {
					string matching = boxTexture [i].name;
					matching = matching.Remove (0, 4);
					if (matching.Equals (tempName)) {
						this.boxFront.GetComponent<SpriteRenderer>().sprite = boxTexture[i];
						// boxFront starts at the clicked icon and grows to full size while it
						// moves onto the box.
						this.boxFront.position = trans.position;
						this.boxFront.DOScale(1f, 0.4f).SetDelay(0.1f);
						this.boxFront.DOMove(this.box.position, 0.5f).OnComplete(()=>{
							colorfstart.transform.position = this.box.position;
							colorfstart.Play ();
							AudioManager.Instance.PlaySoundEffect ("Sounds/colorfulstar_explode");
							// The callback captures the loop variable i. The break right after
							// stops the loop, so i still holds the matched index when the tween
							// ends.
							this.box.Find("Forward").GetComponent<Image>().sprite = boxTexture[i];
							this.box.Find("Forward").GetComponent<Image> ().SetNativeSize ();
							this.boxFront.position = new Vector3(0f, -8f, 0f);
							this.boxFront.localScale = Vector3.one * 0.5f;
						});
						break;
					}
				}
			}
			if(!nextBtn.activeSelf)
				NextBtnReset(PreBarHide);
		}
		/// <summary>
		/// Plays no random sound, unlike the other handlers. None lowers the flag to world y -10.
		/// Other icons match with 10 and 5 characters dropped.
		/// </summary>
		private void ChangeFlagIcons(Transform trans){
			
			if (trans.gameObject.name == "None") {
				flag.DOMoveY (-10f, .5f);
				BtnChose.position = Vector3.down * 10f;
			} else {
				BtnChose.SetParent (trans, true);
				BtnChose.localPosition = new Vector3 (50f, -40f, 0f);
				BtnChose.localScale = Vector3.one ;
				string tempName = trans.GetComponent<Image>().sprite.name;
				tempName = tempName.Remove(0, 10);

				for (int i = 0; i < flagTexture.Length; i++) {
					string matching = flagTexture [i].name;
					matching = matching.Remove (0, 5);
					if (matching.Equals (tempName)) {
						// Raises the flag only on the first pick, or after it has been lowered, so
						// switching between flags leaves it at its height.
						if (this.toggl||this.flag.localPosition.y<-9f)
						{
							this.toggl = false;
							this.colorfstart.transform.position = this.flag.position;
							this.flag.GetComponent<Image> ().sprite = flagTexture [i];
							this.flag.DOLocalMoveY (350, .75f).OnComplete (()=>{
								this.colorfstart.Play ();
							});
						}
						// Unlike the box, flagFront is not moved to the icon first; it flies from
						// wherever it was last parked.
						this.flagFront.GetComponent<Image>().sprite = flagTexture[i];
						this.flagFront.DOScale(1f, 0.4f).SetDelay(0.1f);
						this.flagFront.DOMove(this.flag.position, 0.5f).OnComplete(()=>{
							colorfstart.transform.position = this.flag.position;
							colorfstart.Play ();
							AudioManager.Instance.PlaySoundEffect ("Sounds/colorfulstar_explode");
							this.flag.GetComponent<Image>().sprite = flagTexture[i];
							this.flag.GetComponent<Image> ().SetNativeSize ();
							this.flagFront.position = new Vector3(0f, -9f, 0f);
							this.flagFront.localScale = Vector3.one * 0.5f;
						});
						break;
					}
				}
			}
			if(!nextBtn.activeSelf)
				NextBtnReset(PreBarHide);

		}
		/// <summary>
		/// None moves the paster to world x 5. Other icons bring it to local x 0 with a star burst
		/// and match with 12 and 7 characters dropped.
		/// </summary>
		private void ChangePasterIcons(Transform trans){

			GamePageManager.gamePageInstance.PlayRandomSound ();
			if (trans.gameObject.name == "None") {
				paster.DOMoveX (5f, .5f);
				BtnChose.position = Vector3.down * 10f;
			} else {
				BtnChose.SetParent (trans, true);
				BtnChose.localPosition = new Vector3 (50f, -40f, 0f);
				BtnChose.localScale = Vector3.one ;
				paster.DOLocalMoveX (0, .75f).OnComplete (() => {
					colorfstart.transform.position = paster.position;
					colorfstart.Play ();
					AudioManager.Instance.PlaySoundEffect ("Sounds/colorfulstar_explode");
				});
				string tempName = trans.GetComponent<Image> ().sprite.name;
				tempName = tempName.Remove (0, 12);
				for (int i = 0; i < pasterTexture.Length; i++) {
					string matching = pasterTexture [i].name;
					matching = matching.Remove (0, 7);
					if (matching.Equals (tempName)) {
						paster.GetComponent<Image> ().sprite = pasterTexture [i];
						paster.GetComponent<Image> ().SetNativeSize ();
						break;
					}
				}
			}
			if(!nextBtn.activeSelf)
				NextBtnReset(PreBarHide);
		}
		/// <summary>
		/// Turns off raycasting on the flag. A real choice brings the soda to local x 200 and
		/// pushes the box and flag to local x -100. Names match with 10 and 5 characters dropped.
		/// </summary>
		private void ChangeSodaIcons(Transform trans){
			
			GamePageManager.gamePageInstance.PlayRandomSound ();
			flag.GetComponent<Image> ().raycastTarget = false;
			if (trans.gameObject.name == "None") {
				soda.DOMoveX (5f, .5f);
				BtnChose.position = Vector3.down * 10f;
			} else {
				soda.DOLocalMoveX (200, 1f).OnComplete (() => {
					colorfstart.transform.position = soda.position;
					colorfstart.Play ();
					AudioManager.Instance.PlaySoundEffect ("Sounds/colorfulstar_explode");
				});
				box.DOLocalMoveX (-100, .5f).SetDelay(.8f);
				flag.DOLocalMoveX (-100, .4f).SetDelay(.8f);
				// The paster moves aside only when it is on screen, left of world x 3; None moved
				// it to x 5.
				if(this.paster.position.x<3f)
					paster.DOLocalMoveX (-100, .4f).SetDelay(.8f);
				BtnChose.SetParent (trans, true);
				BtnChose.localPosition = new Vector3 (50f, -40f, 0f);
				BtnChose.localScale = Vector3.one ;
				string tempName = trans.GetComponent<Image> ().sprite.name;
				tempName = tempName.Remove (0, 10);
				for (int i = 0; i < sodaTexture.Length; i++) {
					string matching = sodaTexture [i].name;
					matching = matching.Remove (0, 5);
					if (matching.Equals (tempName)) {
						soda.GetComponent<Image> ().sprite = sodaTexture [i];
						soda.GetComponent<Image> ().SetNativeSize ();
						break;
					}
				}
			}
			if(!nextBtn.activeSelf)
				NextBtnReset(PreBarHide);
		}
		/// <summary>
		/// None moves the toys to world (5, 0). Other icons bring them to local (0, 250) and match
		/// with 10 and 5 characters dropped.
		/// </summary>
		private void ChangeToysIcons(Transform trans){
			
			GamePageManager.gamePageInstance.PlayRandomSound ();
			flag.GetComponent<Image> ().raycastTarget = false;
			if (trans.gameObject.name == "None") {
				toys.DOMoveX (5f, .5f);
				toys.DOMoveY (0, .5f);
				BtnChose.position = Vector3.down * 10f;
			} else {
				toys.DOLocalMoveX (0, .5f).OnComplete (() => {
					colorfstart.transform.position = toys.position;
					colorfstart.Play ();
					AudioManager.Instance.PlaySoundEffect ("Sounds/colorfulstar_explode");
				});
				toys.DOLocalMoveY (250, .7f).OnComplete (() => {
					toys.DOLocalMoveY (250, .7f);
				});
				BtnChose.SetParent (trans, true);
				BtnChose.localPosition = new Vector3 (50f, -40f, 0f);
				BtnChose.localScale = Vector3.one ;
				string tempName = trans.GetComponent<Image> ().sprite.name;
				tempName = tempName.Remove (0, 10);
				for (int i = 0; i < toysTexture.Length; i++) {
					string matching = toysTexture [i].name;
					matching = matching.Remove (0, 5);
					if (matching.Equals (tempName)) {
						toys.GetComponent<Image> ().sprite = toysTexture [i];
						toys.GetComponent<Image> ().SetNativeSize ();
						break;
					}
				}
			}
			if(!nextBtn.activeSelf)
				NextBtnReset(PreBarHide);
		}
		/// <summary>
		/// None moves the candy to world x 5. Other icons bring it to local x 0 with a star burst.
		/// </summary>
		private void ChangeCandyIcons(Transform trans){
			
			GamePageManager.gamePageInstance.PlayRandomSound ();
			flag.GetComponent<Image> ().raycastTarget = false;
			if (trans.gameObject.name == "None") {
				candy.DOMoveX (5f, .5f);
				BtnChose.position = Vector3.down * 10f;
			} else {
				candy.DOLocalMoveX (0, 1f).OnComplete (() => {
					colorfstart.transform.position = candy.position;
					colorfstart.Play ();
					AudioManager.Instance.PlaySoundEffect ("Sounds/colorfulstar_explode");
				});

				BtnChose.SetParent (trans, true);
				BtnChose.localPosition = new Vector3 (50f, -40f, 0f);
				BtnChose.localScale = Vector3.one ;
				string tempName = trans.GetComponent<Image> ().sprite.name;
				tempName = tempName.Remove (0, 11);
				for (int i = 0; i < candyTexture.Length; i++) {
					string matching = candyTexture [i].name;
					// Only the icon name loses leading characters (11); each candyTexture name is
					// compared whole.
					if (matching.Equals (tempName)) {
						candy.GetComponent<Image> ().sprite = candyTexture [i];
						candy.GetComponent<Image> ().SetNativeSize ();
						break;
					}
				}
			}
			if(!nextBtn.activeSelf)
				NextBtnReset(PreBarHide);
		}
		/// <summary>
		/// Rejects a drag: dragging is disabled, the tool snaps back and shakes for 0.7 s, then
		/// dragging is enabled again.
		/// </summary>
		public void BlockMove(CollisionTriggerTool tool){
			tool.SetDragEnable (false);
			tool.GetComponent<UGUIDrag> ().BackPosition ();
			tool.transform.DOShakePosition (.7f, 3f, 10).OnComplete (() => {
				tool.SetDragEnable (true);
			});
		}

		/// <summary>
		/// Next-button handler during decoration. It hides the bar and rebinds back, then either
		/// finishes or shows the next bar through ResetPreBar. The plain flow finishes when
		/// barIndex passes 5, after all six bars; level 3 finishes when rainbowIndex passes 3,
		/// after all four rainbow bars.
		/// </summary>
		private void PreBarHide(){
			LevelPageManager.Instance.uiController.HideBottomSecondBar(false);
			nextBtn.SetActive(false);
			BackBtnReset();
			if (isInLevel3) {
				if (rainbowIndex > 3) {
					// Sets the horn to its raised local y of 165 before DecoratComplete copies the
					// RainbowDec positions.
					horn.localPosition = new Vector3 (horn.localPosition.x, 165f, 0f);
					StartCoroutine (DecoratComplete ());
					backBtn.gameObject.SetActive (false);
				} else {
					StartCoroutine(ResetPreBar());
				}
			} else if (barIndex > 5) {
				Debug.Log ("barhide");
				StartCoroutine (DecoratComplete ());
				backBtn.gameObject.SetActive (false);
			} else {
				StartCoroutine(ResetPreBar());
			}
		}

		/// <summary>
		/// 制作完毕，可以开始吃的coroutine
		/// </summary>
		private void PrepareEat(){
			StartCoroutine (StartEating ());
		}

		/// <summary>
		/// 等待装饰完毕延时
		/// </summary>
		/// <returns>The complete.</returns>
		IEnumerator DecoratComplete(){
			// Copies the decorated result onto container/Decoration's SpriteRenderers: child 1
			// takes the box's Forward sprite. Later children take decoration child i-1 in the
			// plain flow, or RainbowDec child i-2 in level 3, with their positions. It then hides
			// the UI originals and the machine and starts eating after 0.5 s.
			if (isInLevel3) {
				//将最下面容器的装饰部分显示出来
				Transform decorat = container.Find ("Decoration");
				decorat.gameObject.SetActive (true);
				for (int i = 1; i < decorat.childCount; i++) {
					if (i == 1) {
						//非彩虹关卡
						decorat.GetChild (i).GetChild (2).GetComponent<SpriteRenderer> ().sprite =
							this.decoration.GetChild (i - 1).Find ("Forward").GetComponent<Image> ().sprite;
					} else {
						//彩虹关卡
						decorat.GetChild (i).GetComponent<SpriteRenderer> ().sprite = this.RainbowDec.GetChild (i - 2).GetComponent<Image> ().sprite;
						// The offset of two follows from child 1 being the box; RainbowDec's first
						// child lines up with decoration child 2.
						decorat.GetChild (i).position = this.RainbowDec.GetChild (i-2).position;
					}
				}
				this.decoration.gameObject.SetActive (false);
				RainbowDec.gameObject.SetActive (false);
			} else {
				//将最下面容器的装饰部分显示出来
				Transform decorat = container.Find ("Decoration");
				decorat.gameObject.SetActive (true);
				for (int i = 1; i < decorat.childCount; i++) {
					if (i == 1) {
						decorat.GetChild (i).GetComponent<SpriteRenderer> ().sprite =
							this.decoration.GetChild (i - 1).Find ("Forward").GetComponent<Image> ().sprite;
						// Shows the corns sprite named by colorstr, so the final box carries the
						// colour chosen in PutColorIn.
						decorat.GetChild (i).Find ("corns").Find (colorstr).GetComponent<SpriteRenderer> ().DOFade (255, 0.01f);
						decorat.GetChild (1).position = box.position;
					} else {
						decorat.GetChild (i).GetComponent<SpriteRenderer> ().sprite = this.decoration.GetChild (i - 1).GetComponent<Image> ().sprite;
						decorat.GetChild (i).position = this.decoration.GetChild (i - 1).position;
					}
				}
				this.decoration.gameObject.SetActive (false);
			}
			machine.gameObject.SetActive (false);
			yield return new WaitForSeconds (.5f);
			PrepareEat ();
		}

		/// <summary>
		/// 开始吃的动画
		/// </summary>
		/// <returns>The eating.</returns>
		IEnumerator StartEating(){
			// Blocks input while the pop effect and the tap prompt appear, and shows the share
			// button.
			BlockLayer.Show ("BlockLayer2");
			yield return new WaitForSeconds (1.5f);
			//开启爆炸粒子
			this.eatPicPop.SetActive (true);
			yield return new WaitForSeconds (0.2f);
			this.tapToEat.SetActive(true);
			yield return new WaitForSeconds (0.2f);
			LevelPageManager.Instance.uiController.ShowShareBtn ();

			// Hides the box's corns from the container, and the candy too in the plain flow.
			if (this.isInLevel3) {
				this.container.Find ("Decoration").Find ("Box").Find ("corns").gameObject.SetActive (false);
			} else {
				this.container.Find ("Decoration").Find ("Box").Find ("corns").gameObject.SetActive (false);
				this.container.Find ("Decoration").Find ("Candy").gameObject.SetActive (false);
			}
			AudioManager.Instance.PlaySoundEffect ("voice/taptoeat");
			// Once the prompt has grown to 110, it pulses between 80 and 110 indefinitely, the pop
			// effect is hidden and the block is removed.
			yield return new WaitForEndOfFrame();
			//开启闪光
			tapToEat.transform.DOScale(110, 1f).OnComplete(()=>{
				tapToEat.transform.DOScale(80,1f).SetLoops(-1, LoopType.Yoyo);
				//关闭爆炸粒子
				this.eatPicPop.SetActive (false);
				BlockLayer.Remove (0f);
			});
		}

		/// <summary>
		/// Final next-button action: shows an interstitial unless ads are removed, loads the map
		/// scene, and bumps both the play counter and the saved level-completion count.
		/// </summary>
		private void BtnToMap(){
			if (!PluginManager.Instance.IsAdRemovedByIAP) {
				AdsManager.Instance.ShowAds (AdType.Interstitial);
			}
			Loading.Create ("MapPageChoose", 0f);
			AddPlayLvTimes ();
			AudioManager.Instance.PlaySoundEffect ("UI/button_close");
			UnlockManager.instance.SaveLvCompleteCount ();
		}

		/// <summary>
		/// Clears the eaten canvas and plays the full-screen effect. After 1 s it rebinds next to
		/// BtnToMap and brings the tap prompt back with a looping pulse. The painter and its
		/// completion checker are reset 0.5 s after that, so the picture can be eaten again.
		/// </summary>
		public void Eating(RenderTexturePainter painter){
			BlockLayer.Show ("BlockLayer2");
			BlockLayer.Remove (1f);
			//擦除吃东西
			painter.ClearCanvas();
			e_Botton.gameObject.SetActive (false);
			AudioManager.Instance.PlaySoundEffect ("voice/eatagain");
			LevelPageManager.Instance.quanpingParticle.transform.position = Vector3.zero;
			LevelPageManager.Instance.quanpingParticle.Play ();
			BlockLayer.Show ("BlockLayer2");

			// Nested delays: the outer callback runs after 1 s and the canvas reset after 1.5 s,
			// once the edible picture's first child is hidden.
			StartCoroutine (DelayCallBack (1f, () => {
				StartCoroutine (DelayCallBack (0.5f, () => {
					eatPic.GetComponent<PaintCompleteChecker>().Reset();
					eatPic.GetComponent<RenderTexturePainter>().ResetCanvas();
				}));

				BlockLayer.Remove (0f);
				//吃饱了准备进入下一页面
				NextBtnReset (BtnToMap);
				//tapToEat提示
				tapToEat.gameObject.SetActive(true);
				tapToEat.transform.GetChild (0).gameObject.SetActive(true);
				tapToEat.transform.localScale = Vector3.zero;
				eatPic.transform.GetChild(0).gameObject.SetActive(false);
				tapToEat.transform.DOScale (90, 1f).OnComplete(()=>{
					tapToEat.transform.DOScale (110, 1.5f).SetLoops(-1, LoopType.Yoyo);
				});

				LevelPageManager.Instance.quanpingsmallParticle.transform.position = tapToEat.transform.position;
				LevelPageManager.Instance.quanpingsmallParticle.Play();
				AudioManager.Instance.PlaySoundEffect("UI/shiny");
				tapToEat.GetComponent<DisplaySpriteFrames>().displayIndex = 1;
			}));
		}

		/// <summary>
		/// Shows the bottom button group, shrinks the tap prompt and kills its looping tweens, then
		/// reveals the edible picture.
		/// </summary>
		public void tapToEatButton(){
//			最后的按钮组
			e_Botton.gameObject.SetActive (true);
			tapToEat.transform.DOScale (0, 1f).OnComplete (() => {
				//将tapToEat的动做关闭
				tapToEat.transform.DOKill ();
				tapToEat.gameObject.SetActive (false);
				AudioManager.Instance.PlaySoundEffect ("UI/button_close");
				//让主体显示出来
				eatPic.transform.GetChild(0).gameObject.SetActive(true);
				if (this.isInLevel3) {

				} else {
					// In the plain flow the EatCotton component is told it is not level 3; in
					// level 3 it is left as it is.
					eatPic.transform.GetChild(0).GetComponent<EatCotton>().isAtLevel3 = false;
				}
			});

		}

		/// <summary>
		/// Game3页面喝汽水瓶
		/// </summary>
		public void DrinkSoda(Transform mask){
			// Slides the mask 2 world units left over 2 s.
			mask.DOMoveX (mask.position.x - 2f, 2f);
		}

		/// <summary>
		/// After 1 s it plays a voice cue for some bars, shows the bar at the current index, then
		/// advances. The test passes when either counter is in range, so both counters advance
		/// together.
		/// </summary>
		private IEnumerator ResetPreBar ()
		{
			yield return new WaitForSeconds (1f);
			if (this.isInLevel3) {
				if (rainbowIndex == 2) {
					AudioManager.Instance.PlaySoundEffect ("voice/22");
				}
				LevelPageManager.Instance.uiController.ShowBottomSecondBar (rainbowIndex);
			} else {
				switch (barIndex) {
				case 2:
					AudioManager.Instance.PlaySoundEffect ("voice/19");
					break;
				case 3:
					AudioManager.Instance.PlaySoundEffect ("voice/23");
					break;
				case 4:
					AudioManager.Instance.PlaySoundEffect ("voice/21");
					break;
				}
				LevelPageManager.Instance.uiController.ShowBottomSecondBar (barIndex);
			}
			// The plain flow reaches barIndex 6 at most before PreBarHide finishes, so in practice
			// every call increments both counters.
			if (barIndex <= 6 || rainbowIndex <= 2) {
				barIndex++;
				rainbowIndex++;
			}
		}

		/// <summary>
		/// Thin wrappers over the level's UI controller. The click tip marks one spot, while the UI
		/// tip animates a hand from start to end over the given number of seconds.
		/// </summary>
		private void ShowHandClickTip(Vector3 handpos){
			LevelPageManager.Instance.uiController.ShowHandClickTip(handpos);
		}

		private void HideHandTip(){
			LevelPageManager.Instance.uiController.HideHandClickTip();
		}

		private void ShowUITips(Vector3 start, Vector3 end, float during){
			LevelPageManager.Instance.uiController.ShowHandTip(start, end, during);
		}

		private void HideUITips(){
			LevelPageManager.Instance.uiController.HideHandTip();
		}
		/// <summary>
		/// 重置nextBtn按钮执行方法
		/// </summary>
		/// <param name="fun">Function.</param>
		private void NextBtnReset(Action fun){
			// The shared next button runs only the most recent action, because its listeners are
			// cleared before the new one is added. Each step hands it on in this way.
			this.nextBtn.SetActive (true);
			GamePageManager.gamePageInstance.PlayQuanpingsmallParticleAt (this.nextBtn.transform.position, false);
			this.nextBtn.GetComponent<UITouchScale>().onTouchClick.RemoveAllListeners();
			this.nextBtn.GetComponent<UITouchScale>().onTouchClick.AddListener(() => {
				fun ();
			});
		}

		/// <summary>
		/// No extra work is done when the base reports all tools done.
		/// </summary>
		protected override void OnAllToolsDone()
		{
		}

		protected override void OnGameDone()
		{
			base.OnGameDone();
		}

		/// <summary>
		/// Increments the saved play_lv_times counter, which starts from 0 when the key is absent,
		/// and writes PlayerPrefs to disk.
		/// </summary>
		public void AddPlayLvTimes() {
			PlayerPrefs.SetInt("play_lv_times", GetPlayLvTimes() + 1);
			PlayerPrefs.Save();
		}

		public int GetPlayLvTimes() {
			return PlayerPrefs.GetInt("play_lv_times", 0);
		}
	}
}
