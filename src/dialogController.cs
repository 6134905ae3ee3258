/*
 * Runs a purchase dialog for cars, tracks and missiles, with the coin balance kept in PlayerPrefs.
 * setDialog opens the panel and shows the balance, and setSpritesAndText shows the item's sprite
 * and price and remembers the index and price. A buy handler then marks the item as owned under a
 * PlayerPrefs key, subtracts the remembered price and hides the panel. Cancel only hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class dialogController : MonoBehaviour
{
    public Image dialogImage;
    public Button btnBuy;
    public Button btnCancel;
    public Text availableCoins;
    public Text carPrice;
    public Image image;
    public Sprite[] car;
    /// <summary>
    /// Index of the item last shown; the buy handlers map it to the key to mark.
    /// </summary>
    private int btnNum;
    /// <summary>
    /// Price last shown; subtracted from the stored coins on purchase.
    /// </summary>
    private int Price;
    // Start is called before the first frame update
    void Start()
    {
        dialogImage.gameObject.SetActive(false);
        availableCoins.text="Available Coins: " + PlayerPrefs.GetInt("Coins");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void setDialog(int no, int price)
    {
        dialogImage.gameObject.SetActive(true);
        availableCoins.text="Available Coins: " + PlayerPrefs.GetInt("Coins");
        setSpritesAndText(no,price);
    }
    private void setSpritesAndText(int btnNo,int price)
    {
        // Picks the sprite whose index equals btnNo; an index outside the array keeps the previous
        // sprite.
        for(int i=0;i<car.Length;i++)
        {
            if(btnNo==i)
            {
                image.sprite=car[i];
            }
        }
        carPrice.text="Coins: "+price;
        // Hides the buy button when the balance is below the price, with a missing balance read as
        // 0. For example, 80 coins against a price of 100 hides it, while an equal balance still
        // shows it.
        if(PlayerPrefs.GetInt("Coins",0)<price)
        {
            btnBuy.gameObject.SetActive(false);
        }
        else
        {
            btnBuy.gameObject.SetActive(true);
        }
        btnNum=btnNo;
        Price=price;
    }
    public void cancleButton()
    {
        dialogImage.gameObject.SetActive(false);
    }
    public void buyTrackButton()
    {
        // Index 0 sets the key numbered 2 and index 1 sets the key numbered 3.
        if(btnNum==0)
        {
            PlayerPrefs.SetString("TrackBuy2", "Buy");
        }
        else if(btnNum==1)
        {
            PlayerPrefs.SetString("TrackBuy3", "Buy");
        }
        // Reads the balance again and subtracts the remembered price, so 150 coins and a price of
        // 100 store 50.
        int coins=PlayerPrefs.GetInt("Coins");
        coins = coins-Price;
        PlayerPrefs.SetInt("Coins", coins);
        dialogImage.gameObject.SetActive(false);
    }
    public void buyMissileButton()
    {
        if(btnNum==0)
        {
            PlayerPrefs.SetString("MissileBuy2", "Buy");
        }
        else if(btnNum==1)
        {
            PlayerPrefs.SetString("MissileBuy3", "Buy");
        }
        int coins=PlayerPrefs.GetInt("Coins");
        coins = coins-Price;
        PlayerPrefs.SetInt("Coins", coins);
        dialogImage.gameObject.SetActive(false);
    }
    public void buyButton()
    {
        // Index n marks CarBuy(n+2), so 0 gives CarBuy2 and 8 gives CarBuy10.
        if(btnNum==0)
        {
            PlayerPrefs.SetString("CarBuy2", "Buy");
        }
        else if(btnNum==1)
        {
            PlayerPrefs.SetString("CarBuy3", "Buy");
        }
        else if(btnNum==2)
        {
            PlayerPrefs.SetString("CarBuy4", "Buy");
        }
        else if(btnNum==3)
        {
            PlayerPrefs.SetString("CarBuy5", "Buy");
        }
        else if(btnNum==4)
        {
            PlayerPrefs.SetString("CarBuy6", "Buy");
        }
        else if(btnNum==5)
        {
            PlayerPrefs.SetString("CarBuy7", "Buy");
        }
        else if(btnNum==6)
        {
            PlayerPrefs.SetString("CarBuy8", "Buy");
        }
        else if(btnNum==7)
        {
            PlayerPrefs.SetString("CarBuy9", "Buy");
        }
        else if(btnNum==8)
        {
            PlayerPrefs.SetString("CarBuy10", "Buy");
        }
        int coins=PlayerPrefs.GetInt("Coins");
        coins = coins-Price;
        PlayerPrefs.SetInt("Coins", coins);
        dialogImage.gameObject.SetActive(false);
    }
}
