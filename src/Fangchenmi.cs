/*
 * Gates play by age, using an 18-character identity number. Start reads a number saved in
 * PlayerPrefs. OnClickForTrue checks a typed number and name, saves the number and hides the entry
 * panel. Both paths take the age from the embedded birth date and set isTrue. Update then quits
 * the application for an under-18 player outside hour 20 on Friday, Saturday or Sunday.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Fangchenmi : MonoBehaviour
{
    public UnityEngine.GameObject fang;

    //防沉迷


    string id;
    public UnityEngine.UI.InputField IDtext;
    public UnityEngine.UI.InputField Nametext;
    public UnityEngine.GameObject ShowError;

    /// <summary>
    /// True lets play continue; it starts true so nobody is restricted before an ID is known.
    /// </summary>
    bool isTrue;
    
    void Start()
    {
        isTrue = true;

        if (PlayerPrefs.HasKey("IdCard"))
        {
            // Characters 6 to 13 of an 18-digit ID are the birth date, yyyyMMdd.
            id = PlayerPrefs.GetString("IdCard").Substring(6, 8);

            // Age in whole years: a year counts only once the birthday in it has passed.
            int age = (int.Parse(System.DateTime.Now.ToString("yyyyMMdd")) - int.Parse(id)) / 10000;
            print(age);
            if (age >= 18)
            {
                isTrue= true;
            }
            else
            {
                isTrue = false;
            }
            // A saved ID skips the entry panel on later launches.
            this.fang.gameObject.SetActive(false);
        }

    }
    int wek;

    void Update()
    {
        // id stays null until an ID is read or accepted, so nothing is enforced before that.
        if (!isTrue && id != null) {
            wek = (int)System.DateTime.Now.DayOfWeek;
            // DayOfWeek casts Friday to 5, Saturday to 6 and Sunday to 0, so any other day quits.
            if (wek != 5 && wek != 6 && wek != 0)
            {

                Application.Quit();
                return;
            }
            if (System.DateTime.Now.Hour != 20)
            {

                Application.Quit();
                return;
            }
        }
    }


    
    public void OnClickForTrue() {


        if (CheckIDCard18(IDtext.text) && !string.IsNullOrEmpty(Nametext.text))
        {
            id = IDtext.text.Substring(6, 8);
            PlayerPrefs.SetString("IdCard",IDtext.text);

            // For birth 20050615 checked on 20230614, 20230614 minus 20050615 is 179999, and
            // dividing by 10000 gives 17.
            int age = (int.Parse(System.DateTime.Now.ToString("yyyyMMdd")) - int.Parse(id)) / 10000;
            print(age);
            if (age >= 18)
            {
                isTrue = true;
            }
            else
            {
                isTrue = false;
            }
            this.fang.SetActive(false);

        }
		else
		{
            ShowError.SetActive(true);
            // HideError is called by name two seconds later.
            Invoke("HideError", 2);
        }
    }

    void HideError()
    {
        ShowError.SetActive(false);
    }

    #region 身份证校验

    private bool CheckIDCard18(string Id)
    {
        if (Id.Length != 18)
        {
            return false;
        }
        long n = 0;

        // The first 17 characters must parse as a number of at least 10^16, so no leading zero.
        // The whole ID must also parse once x or X is replaced by 0.
        if (long.TryParse(Id.Remove(17), out n) == false || n < Mathf.Pow(10, 16) || long.TryParse(Id.Replace('x', '0').Replace('X', '0'), out n) == false)
        {
            return false;
        }//数字验证

        string address = "11x22x35x44x53x12x23x36x45x54x13x31x37x46x61x14x32x41x50x62x15x33x42x51x63x21x34x43x52x64x65x71x81x82x91";
        if (address.IndexOf(Id.Remove(2)) == -1)
        {
            return false;
        }//省份验证

        // yyyyMMdd becomes yyyy-MM-dd, so TryParse rejects impossible dates such as month 13.
        string birth = Id.Substring(6, 8).Insert(6, "-").Insert(4, "-");
        System.DateTime time = new System.DateTime();
        if (System.DateTime.TryParse(birth, out time) == false)
        {
            return false;
        }//生日验证

        string[] arrVarifyCode = ("1,0,x,9,8,7,6,5,4,3,2").Split(',');
        string[] Wi = "7,9,10,5,8,4,2,1,6,3,7,9,10,5,8,4,2".Split(',');
        char[] Ai = Id.Remove(17).ToCharArray();
        // Each of the first 17 digits is multiplied by its weight and the products summed. The sum
        // mod 11 indexes the check-character list, compared with the lowercased last character.
        int sum = 0;
        for (int i = 0; i < 17; i++)
        {
            sum += int.Parse(Wi[i]) * int.Parse(Ai[i].ToString());
        }
        int y = -1;
        System.Math.DivRem(sum, 11, out y);
        if (arrVarifyCode[y] != Id.Substring(17, 1).ToLower())
        {
            return false;
        }//校验码验证
        return true;//符合GB11643-1999标准

    }
    #endregion
    

}
