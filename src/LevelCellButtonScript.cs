/*
 * Shows one level cell with a lock, play or tick icon and handles taps. Setup stores the level id
 * and title, then calls UpdateCell. UpdateCell marks the player's current level and scrolls to it,
 * and a tap reaches UIManager only when the cell is unlocked. The methods are virtual, and
 * LevelCellScript overrides them.
 */
using DigIt;
using UnityEngine;
using UnityEngine.UI;

public class LevelCellButtonScript : MonoBehaviour
{
	[HideInInspector]
	public int level_id;

	public Text levelLabel;
	public Image buttonImage;
    public Image statusImage;
    public Image currentImage;

	public Sprite lockSprite;
	public Sprite playSprite;
	public Sprite checkSprite;
    public Sprite starSprite;

	[HideInInspector]
	public bool unlocked;
	[HideInInspector]
	public bool solved;

    void Start() {
	}

	public virtual void Setup(int level_id, string title, bool unlocked, bool solved)
	{
		this.level_id = level_id;

		levelLabel.text = title;
	
		UpdateCell(unlocked, solved);
	}

	public virtual void UpdateCell(bool unlocked, bool solved)
	{
		this.unlocked = unlocked;
		this.solved = solved;

        // Locked shows lockSprite whatever solved is; unlocked shows checkSprite when solved and
        // playSprite otherwise.
        statusImage.sprite = unlocked? (solved? checkSprite : playSprite) : lockSprite; 

        if(GameManager.instance.playerData.level_id == level_id) {
            currentImage.gameObject.SetActive(true);

            // Each update of the current level's cell asks StageView to scroll it into view.
            StageView.instance.ScrollToCell(this);                
        }  else {
            currentImage.gameObject.SetActive(false);
        }
    }

    public virtual void LevelCellButtonTapped()
    {
        // Holding left Alt calls UnlockLevel, then draws the cell as unlocked and unsolved.
        if (Input.GetKey(KeyCode.LeftAlt))
        {
            // The database unlock is written first, then the cell redraws.
            GameManager.instance.localDB.UnlockLevel(level_id);
            UpdateCell(true, false);
        }else{
        	if (unlocked)
	        {
	            UIManager.instance.LevelCellTapped(this);
	        }else {
	        	Debug.Log("Level was locked, hold down ALT to unlock it");
	        }            
        }
    }

	// Update is called once per frame
	void Update()
	{

	}
}
