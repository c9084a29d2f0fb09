/*
 * Builds an on-screen keyboard: CreateKeys turns each character of the active key string into a
 * cloned button whose click appends that character to a shared output buffer. SetText,
 * DeletePressed and SetMaximumCharacters also edit that buffer, and updateOutput copies it to
 * outputText with a blinking caret. OKPressed hands the buffer to OKcallback, and every key press
 * reports the key and buffer to ButtonPressCallback. Call SetButtonSizes before SetKeys, since the
 * label scale it stores only reaches keys built afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleKeyboard : MonoBehaviour {

    public Button keyButton;
    public Text OKbuttonText;
    public GameObject keyContainer, specialKeys, outputBox, dragBar;

    public bool selectFirstKey = true;

    //Set the output to a text element
    public Text outputText;
    public Text title;

    //Set the maximum characters that can be created
    int maximumCharacters = 1000;
    public float blinkSpeed = 4;
    //Character to appear in front of main string
    string charat = "|";

    public delegate void VoidToString(string s);
    public VoidToString OKcallback;

    public delegate void VoidToCharString(char c, string s);
    public VoidToCharString ButtonPressCallback;

    /// <summary>
    /// Start builds from this set unless SetKeys replaces it first.
    /// </summary>
    string keys = qwertyCompact;
    string output = string.Empty;

    float buttonTextScale = 1;

    public static string qwerty = @"QWERTYUIOP()ASDFGHJKL;'#!ZXCVBNM,./$";
    public static string qwertyCompact = @"QWERTYUIOPASDFGHJKL'-ZXCVBNM!.";
    public static string qwertyNumeric = @"0123456789QWERTYUIOPASDFGHJKL'-ZXCVBNM!.";
    public static string Numeric = @"7890456-123.";

    public static string ABC = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
    public static string ABCLatinBasic = "ABCDEFGHIJKLMNOPQRSTUVWXYZÁÉÍÓÚ";
    public static string ABCNumeric = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
    public static string greekABC = "ABΓ∆EZHΘIKΛMNΞOΠPΣTΥΦXΨΩ";

    //Sets the keys for the keyboard
    public void SetKeys(string keyMode, int columns)
    {
        keys = keyMode;
        // The grid's column count; the rows follow from the key string's length.
        keyContainer.GetComponent<GridLayoutGroup>().constraintCount = columns;
        CreateKeys();
    }

    public void SetButtonSizes(float size)
    {
        keyContainer.GetComponent<GridLayoutGroup>().cellSize = Vector2.one * size;
        specialKeys.GetComponent<LayoutElement>().preferredHeight = size;
        outputBox.GetComponent<LayoutElement>().preferredHeight = size;
        // Sizes scale from a base of 50: size 100 gives fonts of 80, a drag bar of 32 and
        // buttonTextScale 2.
        title.fontSize = (int) (size * 40f / 50f);
        dragBar.GetComponent<LayoutElement>().preferredHeight = size * 16f / 50f;

        buttonTextScale = size / 50f;
        outputText.fontSize = (int) (size * 40f / 50f);

        if(OKbuttonText != null)
        {
            OKbuttonText.fontSize = (int) (size * 40f / 50f);
        }
        
    }

    public void ShowSpaceBar(bool show)
    {
        // Needs a child named "Space" under specialKeys; without one the call does nothing.
        Transform space = specialKeys.transform.Find("Space");
        if(space!=null)
        specialKeys.transform.Find("Space").gameObject.SetActive(show);
    }

    public void ShowDragBar(bool show)
    {
        dragBar.SetActive(show);
    }

    public void SetText(string text)
    {
        output = text;
        updateOutput();
    }

    public void SetMaximumCharacters(int N)
    {
        maximumCharacters = N;
        if(output.Length>N)
        {
            // Cuts existing text to fit, so a limit of 3 turns "HELLO" into "HEL".
            output = output.Substring(0, maximumCharacters); 
        }
        updateOutput();
    }

    public void ShowOutput(bool show)
    {
        outputBox.SetActive(show);
    }

    public void SetTitle(string text)
    {
        if (text == null)
        {
            title.gameObject.SetActive(false);
        }
        else
        {
            title.text = text;
            title.gameObject.SetActive(true);
        }
    }

    public void SpacePressed()
    {
        buttonClicked(' ');
    }

    public void DeletePressed()
    {
        // On an empty buffer this only refreshes the display.
        if (output.Length>0)
        {
            output = output.Substring(0, output.Length - 1);
        }
        updateOutput();
    }

    public void OKPressed()
    {
        if (OKcallback!=null)
        {
            OKcallback(output);
        }
    }

    void buttonClicked(char key)
    {

        // At the limit the key is dropped, but the callback below still fires with the unchanged
        // text.
        if (output.Length<maximumCharacters)
            {
                output = output + "" + key;
            }
           
    updateOutput();

        if (ButtonPressCallback!=null)
        {
            ButtonPressCallback(key, output);
        }

        
    }

    void updateOutput()
    {
        // The caret shows on even ticks of Time.time × blinkSpeed. At 1.3 s with speed 4 the
        // product is 5.2, which gives 5, an odd tick, so there is no caret, and it toggles every
        // quarter second.
        if((int)(Time.time * blinkSpeed) % 2 == 0)
        {
            outputText.text = output + charat;
        }else
        {
            outputText.text = output;
        }
    }

    // Use this for initialization
    void Start () {
        CreateKeys();
	}
    
    void CreateKeys()
    {
        //delete current keys
        foreach (Transform child in keyContainer.transform)
        {
            // Destroy is deferred to the end of the frame, so the old keys are gone before the
            // next layout pass.
            Destroy(child.gameObject);
        }
        //create new keys from string

        for (int i=0; i<keys.Length; i++)
        {
            Button keyInst = Instantiate(keyButton);
            keyInst.gameObject.transform.SetParent(keyContainer.transform);

            keyInst.gameObject.transform.localScale = Vector3.one;

            // The key prefab must have a child named "Text" holding its label.
            Text label = keyInst.gameObject.transform.Find("Text").GetComponent<Text>();
            label.text = "" + keys[i];

            if (buttonTextScale != 1)
            {
                label.fontSize = (int)(label.fontSize * buttonTextScale);
            }


            keyInst.name = "Key " + keys[i];
            // Copied per iteration so that each listener captures its own character and not the
            // loop index.
            char buttonKey = keys[i];
            // A fresh event drops any listeners the prefab carried.
            keyInst.onClick = new Button.ButtonClickedEvent();
            keyInst.onClick.AddListener(() => { buttonClicked(buttonKey); });

            if (i==0 && selectFirstKey==true)
            {
                keyInst.Select();
            }
        }
    }

    void Update()
    {
        // The cast applies to Time.time before the multiply; with blinkSpeed 4 every whole second
        // gives an even product, so the display refreshes every frame.
        if((int)Time.time * blinkSpeed % 2 == 0)
        {
            updateOutput();
        }
       
    }
}
