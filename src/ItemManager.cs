/*
 * Keeps five item slots for the player. ItemGet copies a scene sprite into a free slot, resizes it
 * and may open its close-up through BtnManager. UseItem cycles a tapped slot from unselected to
 * selected to close-up and back. The slot arrays run parallel with indexes 0 to 4, but public slot
 * numbers are 1-based, so slot n uses index n-1. spriteName holds each slot's sprite definition
 * name, or an empty string when the slot is free, and the lookup methods compare against it. Start
 * must run before any other method because it creates and fills every array.
 */
using UnityEngine;

public class ItemManager : Singleton<ItemManager>
{
    private BtnManager btnManager;
    private SerifManager serifManager;

	private string[] spriteName;

    private GameObject[] useItemObj;
	private tk2dSprite[] useItemSprite;
	private tk2dSprite[] useItemBoxSprite;

	/// <summary>
	/// Index that ItemGet tries first; ItemGet resets it to the count of visible slots and
	/// UseItemViewDisable moves it to the lowest free slot.
	/// </summary>
	private int itemEmpty;
    private bool[] itemPush;
	/// <summary>
	/// True once the selected slot's close-up has been opened by a further tap on the same box.
	/// </summary>
	private bool[] itemUpPush;

	public enum ScreenUp
	{
		OFF,
		On,
	}


    /// <summary>
    /// 1-based number of the last selected box; it is 0 before any selection, so the first
    /// selection of any box clears all boxes.
    /// </summary>
    private int preTapItemBox;
    public string usedItemName;
    private int itemMax = 5;

    public string[] p_spriteName { get { return spriteName; } }
	
	// Use this for initialization
	private void Start ()
    {

        btnManager = Singleton<BtnManager>.Instance;
        serifManager = Singleton<SerifManager>.Instance;

        spriteName = new string[itemMax];

		useItemObj = new GameObject[itemMax];
		useItemSprite = new tk2dSprite[itemMax];
		useItemBoxSprite = new tk2dSprite[itemMax];
        
		itemPush = new bool[itemMax];
		itemUpPush = new bool[itemMax];

        // Scene objects must be named UseItem1 to UseItem5 and UseItemBox1 to UseItemBox5; if one
        // is missing, Find returns null and the component lookups throw.
        for (int i = 0; i < useItemObj.Length;i++)
        {
            useItemObj[i] = GameObject.Find("UseItem" + (i + 1).ToString());
			useItemBoxSprite[i] = GameObject.Find("UseItemBox" + (i + 1).ToString()).GetComponent<tk2dSprite>();
			useItemSprite[i] = useItemObj[i].GetComponent<tk2dSprite>();
            itemPush[i] = false;
			itemUpPush[i] = false;
            spriteName[i] = string.Empty;
        }
	}
    
    // アイテムボックスを開いたら一旦閉じるボタンを押したときの処理。
    public void BtnClose2Push(string _itemUpName)
    {
        
        // The close-up name is folded by BtnManager.ReName, so each slot's name is folded the same
        // way. If the name is not found this stays 0, so slot 1 is deselected instead.
        int nowIndex = 0;
        // 引数で受け取った名前と保存している名前が一緒だったらその場所を覚えとく
        for (int i = 0; i < spriteName.Length;i++)
        {
            if (btnManager.ReName(spriteName[i]) == _itemUpName)
            {
                nowIndex = i;
                break;
            }
        }
		//選択状態から非選択状態にする
		useItemBoxSprite[nowIndex].SetSprite("item_box_off");
        itemPush[nowIndex] = false;
        itemUpPush[nowIndex] = false;
    }

    // 上に行ったアイテムをON OFF切り替える処理
    public void UseItem(int _no)
    {
        // そこにアイテムが入ってたら処理始める
        if (useItemSprite[_no - 1].GetComponent<Renderer>().enabled)
        {
            //アイテムボックスが押されていないとき
            if (!itemPush[_no - 1])
            {
                // _no is 1-based and a tap does nothing unless the slot's item renderer is on; a
                // first tap selects the box, and a tap on an already selected box goes to
                // PushedDecision.
                PushFlagOn(_no);
            }
            else
            {
                // 押されているとき。
                PushedDecision(_no);
            }
        }
     }
    
    // フラグを立てる。
    private void PushFlagOn(int _no)
    {
        if (_no != preTapItemBox)//選択しているのと異なるなら前のフラグリセット	
        {
            // Clearing every box first keeps at most one box selected.
            ResetPushFlag();
        }

		useItemBoxSprite[_no - 1].SetSprite("item_box_on");
        itemPush[_no - 1] = true;
		preTapItemBox = _no;

	}

    // フラグを折る
    private void ResetPushFlag()
    {
        // Only itemPush is cleared here; itemUpPush keeps its values.
        for (int i = 0; i < itemPush.Length; i++)
        {
            itemPush[i] = false;

            useItemBoxSprite[i].SetSprite("item_box_off");
        }
    }
    
    // 押されている時に同じところをもう一度押したとき。
    private void PushedDecision(int _no)
    {
        // On the selected box, the next tap opens its close-up with sound and the one after that
        // closes it and deselects; any other case resets all boxes and selects this one.
        if (_no == preTapItemBox && !itemUpPush[_no - 1])//現在選択しているボックスと同じである
        {
            btnManager.GimmicItemAction(spriteName[_no - 1], GameTextData.SoundSwitch.ON);//アイテム使用
            itemUpPush[_no-1] = true;
        }
        else if (_no == preTapItemBox && itemUpPush[_no - 1])
        {
            // 同じボタンが二度押されたならば
            useItemBoxSprite[_no - 1].SetSprite("item_box_off");
			itemPush[_no - 1] = false;
            itemUpPush[_no - 1] = false;

            btnManager.GimmicItemClose();
        }
        else
        {
            // 押されたボタンが一度目なら。
            ResetPushFlag();
            PushFlagOn(_no);
        }
    }

	/// <summary>
	/// Adds Item{_no} as ItemGet does with the close-up on, hides _object, and closes the inspect
	/// screen unless _close is false; the two overloads below do the same for a tk2dSprite or
	/// UISprite source.
	/// </summary>
	public void ItemGetAction(int _no, GameObject _object = null, GameTextData.SoundSwitch _sound = GameTextData.SoundSwitch.ON, bool _close = true)
	{
		ItemGet(_no, _sound, ItemManager.ScreenUp.On);
        if (_object != null)
        {
            _object.SetActive(false);
        }

        if(_close)
            btnManager.GimmicItemClose(); // 調べる画面を閉じる

	}
    // オーバーロード
    public void ItemGetAction(int _no, tk2dSprite _sprite =null ,GameTextData.SoundSwitch _sound = GameTextData.SoundSwitch.ON, bool _close = true)
    {
        ItemGet(_no, _sound, ItemManager.ScreenUp.On);
        if(_sprite != null)
        {
            _sprite.SetActive(false);
        }
        if (_close)
            btnManager.GimmicItemClose(); // 調べる画面を閉じる
    }
	// オーバーロード
    public void ItemGetAction(int _no, UISprite _sprite = null, GameTextData.SoundSwitch _sound = GameTextData.SoundSwitch.ON, bool _close = true)
    {
        ItemGet(_no, _sound, ItemManager.ScreenUp.On);
        if (_sprite != null)
        {
            _sprite.SetActive(false);
        }
        if (_close)
            btnManager.GimmicItemClose(); // 調べる画面を閉じる
    }

    // アイテムを持っていたら引数にアイテムの名前を入れて呼ばれるトゥルー返す
    public bool isHaveItem(string _name)
    {
        // Compares exact sprite definition names, so an empty name matches any free slot.
        for(int i = 0;i<spriteName.Length;i++)
        { 
            if(spriteName[i] == _name)
            {
                return true;
            }
        }
        return false;
    }

    // 使われているアイテムの名前を引っ張る　使っていないなら　String.empty 返す。
    public string GetUsingItemName()
    {
        // Returns the name of the first selected slot in slot order.
        for (int i = 0; i < itemPush.Length; i++)
        { 
            if(itemPush[i])
            {
                return spriteName[i];
            }
        }
        return string.Empty;
    }

    /*  itemChange　変更 */
    // 渡された名前をもってる場所の場所の名前を渡された新しい名前に変更する。
    public void ChangeItemState(string _nowItemName,string _changeName = "")
    {
        // Every slot holding _nowItemName is renamed and its sprite is set by the new name, so
        // _changeName must be a sprite name in that sprite's collection; the default empty name
        // changes nothing.
        for (int i = 0; i < itemPush.Length; i++)
        {
            if (spriteName[i] == _nowItemName && _changeName != string.Empty)
            {
                useItemSprite[i].SetSprite(_changeName);
                spriteName[i] = _changeName;
            }
        }
    }

    public bool UseItemCheck(string _name = "", bool _nowDisable = false)
    {
        if(_name == string.Empty)
        {
            Debug.Log("アイテム名が設定されてないよ！！！");
            return false;
        }

        // True only when the named item sits in a selected slot; it is then stored in
        // usedItemName, which keeps that value until the next match.
        for (int i = 0; i < itemPush.Length; i++)
        {
            if(itemPush[i] && spriteName[i] == _name)
            {
                UsedItemNameChecker(_name);
                return true;
            }
        }

        return false;
    }

    private void UsedItemNameChecker(string _name)
    {
        usedItemName = _name;
    }

	public void EnableItemBoxProtect()
	{
        // アイテムボックス押せないように
		for (int i = 0; i < useItemObj.Length; i++)
		{
			// A disabled collider can't be hit by a raycast tap, and the gray tint shows the
			// locked state; DisableItemBoxProtect restores both.
			useItemObj[i].GetComponent<Collider>().enabled = false;
			useItemBoxSprite[i].color = Color.gray;
			useItemSprite[i].color = Color.gray;
		}
	}

	public void DisableItemBoxProtect()
	{
        // アイテムボックスが押せるように
		for (int i = 0; i < useItemObj.Length; i++)
		{
			useItemObj[i].GetComponent<Collider>().enabled = true;
			useItemBoxSprite[i].color = Color.white;
			useItemSprite[i].color = Color.white;
		}
	}

	// アイテムを使った時アイテムボックスを見えなくする
	public void UseItemViewDisable(string UseItemName)
	{
		bool isItemEmpty = false;
		for (int i = 0; i < useItemSprite.Length; i++)
		{

            // アイテムの名前がどっかにあるならリセット処理をして守る
            if(UseItemName == spriteName[i])
            {
                // Every slot holding the name is emptied and deselected, not only the first.
                spriteName[i] = string.Empty;
                useItemSprite[i].gameObject.GetComponent<Renderer>().enabled = false;
                useItemSprite[i].scale = Vector3.one;
                useItemBoxSprite[i].SetSprite("item_box_off");
                itemPush[i] = false;
                itemUpPush[i] = false;
            }


            // 空きっぱなしアイテムがあったら
            if (!useItemSprite[i].GetComponent<Renderer>().enabled)
            {
                // After the loop itemEmpty is the lowest free index. For example, with slots 0 and
                // 2 filled and slot 0 used, it becomes 0. If no slot is free, it keeps its old
                // value.
                if (!isItemEmpty)
                {
                    isItemEmpty = true;
                    itemEmpty = i;
                }
            }

        }
        
    }

    public bool isMaxItemStrage()
    {
        int counter = 0;

        for (int i = 0; i < spriteName.Length;i++)
        {
            if(spriteName[i] != string.Empty)
            {
                counter++;
  
            }
        }

        // True only when all five slots hold a non-empty name.
        if(counter == spriteName.Length)
        {
            return true;
        }

        return false;
    }

	public void ItemGet(int _itemNo, GameTextData.SoundSwitch _sound = GameTextData.SoundSwitch.ON, ScreenUp _upMode = ScreenUp.On)
	{
		// The source sprite must be named "Item{_itemNo}" in the scene; it is hidden and
		// its sprite id is copied into the slot.
		tk2dSprite _sprite = GameObject.Find("Item" + _itemNo).GetComponent<tk2dSprite>();

		_sprite.SetActive(false);

		// The slot stores this definition name, which isHaveItem, UseItemCheck and BtnManager
		// later receive.
		string spriteDef = _sprite.GetCurrentSpriteDef().name;

        // The fast path fills itemEmpty directly when isRenderer is false for that slot. Otherwise
        // the loop below takes the first slot with an empty name. When every slot is full the item
        // is dropped, though the source sprite stays hidden.
        if (itemEmpty < useItemSprite.Length && !useItemSprite[itemEmpty].isRenderer())
        {
            useItemSprite[itemEmpty].spriteId = _sprite.spriteId;
            spriteName[itemEmpty] = spriteDef;
            useItemSprite[itemEmpty].GetComponent<Renderer>().enabled = true;
            useItemSprite[itemEmpty].scale = Vector3.one;
            Vector3 nSize = useItemSprite[itemEmpty].GetUntrimmedBounds().size;
            float max = System.Math.Max(nSize.x, nSize.y);
            // Fits the longer side to 2 units: bounds of 4 by 2 measured at scale one give max 4
            // and scale 0.5.
            float scale = 2 / max;
            useItemSprite[itemEmpty].scale = new Vector3(scale, scale, 1.0f);

			useItemBoxSprite[itemEmpty].SetSprite("item_box_off");
			// ScreenUp.On also opens the new item's close-up through BtnManager, with its sound
			// switched off.
			if(_upMode == ScreenUp.On)
			{
                btnManager.GimmicItemAction(spriteDef, GameTextData.SoundSwitch.OFF);
            }
		}
        else if(itemEmpty < useItemSprite.Length)
        {
            // 空いてるスペースがないかを検査
            bool isSpaceFalse = true;
            for(int i =0;i<spriteName.Length;i++)
            {
                if(spriteName[i] == string.Empty)
                {
                    itemEmpty = i;
                    isSpaceFalse = false;
                    break;
                }
            }            
            // 空いてるスペースがなかったら何もしない
            if (isSpaceFalse)
            { return; }

            Debug.Log("ItemGet");
            useItemSprite[itemEmpty].spriteId = _sprite.spriteId;
            spriteName[itemEmpty] = spriteDef;
            useItemSprite[itemEmpty].GetComponent<Renderer>().enabled = true;
            useItemSprite[itemEmpty].scale = Vector3.one;
            Vector3 nSize = useItemSprite[itemEmpty].GetUntrimmedBounds().size;
            float max = System.Math.Max(nSize.x, nSize.y);
            float scale = 2 / max;
            useItemSprite[itemEmpty].scale = new Vector3(scale, scale, 1.0f);

            useItemBoxSprite[itemEmpty].SetSprite("item_box_off");
			if(_upMode == ScreenUp.On)
				btnManager.GimmicItemAction(spriteDef, GameTextData.SoundSwitch.OFF);
        }


		// itemEmpty becomes the number of visible slots, so with slots 0 to 2 filled the next
		// ItemGet tries index 3. With all five filled it equals 5 and both branches above are
		// skipped.
		itemEmpty = 0;

		for (int i = 0; i < useItemSprite.Length; i++)
		{
				
			if(useItemSprite[i].GetComponent<Renderer>().enabled)
			{
				itemEmpty++;
			}
			
		}
    }
}
