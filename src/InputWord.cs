/*
 * Keeps a UI InputField in step with the name stored through GameDefine, and queues that name to
 * be sent with SendMsg. Start fills the field. If the name is still the placeholder "Unkown",
 * Start may open the set-name dialog instead. InputOver takes a typed name. SetUserNewName takes
 * one from a fixed table at mNameIndex, which ChangeNameIndex randomizes. Both store the name and
 * set the static mSendNameFlag. Update polls that flag each frame, calls SendMsg.SendName once
 * sending is allowed, then clears the flag and refreshes the field.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class InputWord : MonoBehaviour {
    /// <summary>
    /// Index into the 160-entry table of GetUserName. It starts at 0 and only ChangeNameIndex
    /// changes it, so SetUserNewName takes the first entry until that has been called. It must stay
    /// within 0 to 159 for the array lookup to succeed.
    /// </summary>
    public static int mNameIndex;
    void Start () {
        // A stored empty name is replaced by "Unkown" and no dialog is shown on that run. On a
        // later run, the set-name dialog opens if the name is still "Unkown" and
        // GameDefine.GetGameStartNum() reports 2 or more. Any other name is copied into the field.
        if (GameDefine.GetUserName() == string.Empty) {
            
            GameDefine.SetUserName("Unkown");

        } else {
            if (GameDefine.GetUserName() == "Unkown") {
                if (GameDefine.GetGameStartNum() >= 2) {
                    TCDlg.CreateDlg(DlgType.kDlgSetName, string.Empty);
                }
            }
            else {
                this.GetComponent<InputField>().text = GameDefine.GetUserName();
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
        // Nothing happens until InputOver or SetUserNewName raises the flag, so the field is
        // refreshed from storage only while a send is pending.
        if (mSendNameFlag == 0) {
            return;
        }

        // The send is retried every frame until SendMsg.mIsAbleSendMsg allows it. Only then is the
        // flag cleared, so a name stored while sending is blocked is still sent later.
        if (SendMsg.mIsAbleSendMsg) {
            SendMsg.SendName();
            mSendNameFlag = 0;
        }

        // Neither an empty name nor the placeholder "Unkown" is ever copied into the field.
        if (GameDefine.GetUserName() != string.Empty && GameDefine.GetUserName() != "Unkown") {
            this.GetComponent<InputField>().text = GameDefine.GetUserName();
        }
    }

    public  void InputOver() {
        string pString = this.GetComponent<InputField>().text;
        // Empty input is ignored, so clearing the field keeps the stored name and queues nothing.
        if (pString != string.Empty) {
            GameDefine.SetUserName(pString);
            mSendNameFlag = 1;
        }
    }

    public static void SetUserNewName() {
        // Stores the table entry at mNameIndex as the user name and queues it through the same
        // flag that Update polls.
        GameDefine.SetUserName(InputWord.GetUserName());
        mSendNameFlag = 1;
    }

    public static void ChangeNameIndex() {
        // Bounds 0 and 160 match the size of the table in GetUserName.
        mNameIndex = GameDefine.GetRandNum(0, 160);
    }

    public static string GetUserName() {
        // The table is rebuilt on every call, and every entry is written to the Unity log before
        // the entry at mNameIndex is returned. n must stay equal to the bounds used in
        // ChangeNameIndex.
        int n = 160;
        string[] pNameArray = new string[n];
       
       pNameArray[0] = "Jack";
        pNameArray[1] = "Tony";
        pNameArray[2] = "Tom";
        pNameArray[3] = "Smith";
        pNameArray[4] = "Wilson";
        pNameArray[5] = "Mbappé";
        pNameArray[6] = "James";
        pNameArray[7] = "Leon";
        pNameArray[8] = "Benson";
        pNameArray[9] = "Bruce";
        pNameArray[10] = "Charles";
        pNameArray[11] = "Wesley";
        pNameArray[12] = "Andrew";
        pNameArray[13] = "Kenny";
        pNameArray[14] = "Evan";
        pNameArray[15] = "Nick";
        pNameArray[16] = "Jason";
        pNameArray[17] = "Carl";
        pNameArray[18] = "Kevin";
        pNameArray[19] = "Tokyo";
        pNameArray[20] = "Barry";
        pNameArray[21] = "Albert";
        pNameArray[22] = "Paul";
        pNameArray[23] = "Denny";
        pNameArray[24] = "Abraham";
        pNameArray[25] = "Abel";
        pNameArray[26] = "Ben";
        pNameArray[27] = "Bill";
        pNameArray[28] = "Peter";
        pNameArray[29] = "Johnny";
        pNameArray[30] = "Martin";
        pNameArray[31] = "Walker";
        pNameArray[32] = "Hong Kong";
        pNameArray[33] = "Allen"; 
        pNameArray[34] = "Taylor";
        pNameArray[35] = "King"; 
        pNameArray[36] = "Davis";
        pNameArray[37] = "Johnson";
        pNameArray[38] = "Lee";
        pNameArray[39] = "Jackson";
        pNameArray[40] = "Moore";
        pNameArray[41] = "Young";
        pNameArray[42] = "Harris"; 
        pNameArray[43] = "Ward";
        pNameArray[44] = "Bishop";
        pNameArray[45] = "Cruz";      
        pNameArray[46] = "Beckenbauer";
        pNameArray[47] = "Grant";
        pNameArray[48] = "West";
        pNameArray[49] = "Alexander";
        pNameArray[50] = "Scott";
        pNameArray[51] = "Carroll";  
        pNameArray[52] = "Rupert";
        pNameArray[53] = "Powell";
        pNameArray[54] = "Hunter";
        pNameArray[55] = "Campbell"; 
        pNameArray[56] = "Porter";
        pNameArray[57] = "Phillips";
        pNameArray[58] = "Henry";
        pNameArray[59] = "Baker";
        pNameArray[60] = "Oliver";
        pNameArray[61] = "Peterson";  
        pNameArray[62] = "Gordon";
        pNameArray[63] = "Carlos";
        pNameArray[64] = "Ray";
        pNameArray[65] = "Sydney"; 
        pNameArray[66] = "Knight";
        pNameArray[67] = "Franklin";
        pNameArray[68] = "Howard";
        pNameArray[69] = "Murray";
        pNameArray[70] = "Ross";
        pNameArray[71] = "Ford";  
        pNameArray[72] = "Rome";
        pNameArray[73] = "Mitchell";
        pNameArray[74] = "Totti";
        pNameArray[75] = "Villa";
        pNameArray[76] = "Russell";
        pNameArray[77] = "Lawrence";
        pNameArray[78] = "Ethan";
        pNameArray[79] = "Armstrong";
        pNameArray[80] = "Bryant";
        pNameArray[81] = "Andy";
        pNameArray[82] = "Mason";
        pNameArray[83] = "Spencer";
        pNameArray[84] = "Willianmson";
        pNameArray[85] = "Carlos";
        pNameArray[86] = "Ellis";
        pNameArray[87] = "Washington";
        pNameArray[88] = "Jordan";
        pNameArray[89] = "Payne";
        pNameArray[90] = "Riley";
        pNameArray[91] = "Parker";
        pNameArray[92] = "Bradley";
        pNameArray[93] = "Noah";
        pNameArray[94] = "Morris";
        pNameArray[95] = "Reed";
        pNameArray[96] = "Figo";
        pNameArray[97] = "Elliott";
        pNameArray[98] = "Wallace";
        pNameArray[99] = "Torres";
        pNameArray[100] = "Stewart";
        pNameArray[101] = "Arnold";
        pNameArray[102] = "Ballack";
        pNameArray[103] = "Ferdinand";
        pNameArray[104] = "Keith";
        pNameArray[105] = "Maynard";
        pNameArray[106] = "Walter";
        pNameArray[107] = "Frank";
        pNameArray[108] = "Francis";
        pNameArray[109] = "Klein";
        pNameArray[110] = "Regan";
        pNameArray[111] = "Piero";
        pNameArray[112] = "David";
        pNameArray[113] = "Brooklyn";
        pNameArray[114] = "Reeves";
        pNameArray[115] = "Maxwell";
        pNameArray[116] = "Barton";
        pNameArray[117] = "Van Persie";
        pNameArray[118] = "Cameron";
        pNameArray[119] = "Berlin";
        pNameArray[120] = "Ronaldo";
        pNameArray[121] = "Beckham";
        pNameArray[122] = "Gilardino";
        pNameArray[123] = "Klose";
        pNameArray[124] = "Shevchenko";
        pNameArray[125] = "Raul";
        pNameArray[126] = "Ronaldinho";
        pNameArray[127] = "Zidane";
        pNameArray[128] = "Kaka";
        pNameArray[129] = "Owen";
        pNameArray[130] = "Messi";
        pNameArray[131] = "Cannavaro";
        pNameArray[132] = "Pirlo";
        pNameArray[133] = "Gerrard";
        pNameArray[134] = "Drogba";
        pNameArray[135] = "Robben";
        pNameArray[136] = "Crespo";
        pNameArray[137] = "Pele";
        pNameArray[138] = "Lampard";
        pNameArray[139] = "Buffon";
        pNameArray[140] = "Ewan";
        pNameArray[141] = "Orlando";
        pNameArray[142] = "Will Smith";
        pNameArray[143] = "Leonardo";
        pNameArray[144] = "Jude Law";
        pNameArray[145] = "Hilton";
        pNameArray[146] = "Paris";
        pNameArray[147] = "Li Lei";
        pNameArray[148] = "Lady";
        pNameArray[149] = "Mr God";
        pNameArray[150] = "San Francisco";
        pNameArray[151] = "Seattle";
        pNameArray[152] = "Los Angeles";
        pNameArray[153] = "Houston";
        pNameArray[154] = "Chicago";
        pNameArray[155] = "Toronto";
        pNameArray[156] = "New York";
        pNameArray[157] = "Sao Paulo";
        pNameArray[158] = "London";
        pNameArray[159] = "Barcelona";

        for (int n1 = 0; n1 < n; n1++) {
            Debug.Log(pNameArray[n1]);
        }

        return pNameArray[mNameIndex];
    }

    /// <summary>
    /// Pending-send marker shared by every instance and by the static methods. 1 means the stored
    /// name still has to be sent; 0 means nothing is pending. Update clears it right after
    /// SendMsg.SendName.
    /// </summary>
    [HideInInspector]
    public static int mSendNameFlag = 0;
}
