/*
 * Types dialogue into a UI Text one character at a time, playing a blip and waiting typeTime per
 * character. Characters listed in code toggle colored spans: opening a span appends the color tag
 * and its closing tag together. Later characters go in before the closing tag, so the rich text
 * stays well formed at every step. Once typing ends, the Etc input hides the box and ends the
 * camera interaction.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TextBox : MonoBehaviour
{
    string textTyping;
    bool typing;
    bool isColoring;
    bool interrupt;
    
    Text textOutput;         
    AudioSource sfx;         
    CanvasGroup canvasGroup; 
    InputController input;   

    char[] endTags = {'[', ']'};
    char[] code = {'|', '`', '{', '}'};
    string[] color = {"0AFF83FF", "FF0000FF", "00D4FFFF", "FFFF00FF"};
    string colorEnd = "</color>";
    float typeTime = 0.02f;

    void Start()
    {
        textOutput = transform.Find("Text").GetComponent<Text>();
        sfx = GetComponent<AudioSource>();
        canvasGroup = GetComponent<CanvasGroup>();
        input = GetComponent<InputController>();
    }
    public void Talk(string txt)
    {
        canvasGroup.alpha = 1f;
        // A call made while text is still typing only re-shows the box, and the new text is
        // dropped.
        if(!typing)
            StartCoroutine(Typewriter(txt, typeTime));         
    }       

    IEnumerator Typewriter(string txt, float t)
    {
        typing = true;             
        int i = 0;                  
        while(i<txt.Length)     
        {
            int codeIndex = System.Array.IndexOf(code, txt[i]); 
            if(codeIndex > -1)     
            {
                // Any code character flips coloring, so the same characters both open and close a
                // span; only the opening character's index picks the color.
                isColoring = !isColoring;
                if(isColoring)
                    textTyping += "<color=#" + color[codeIndex] + ">" + colorEnd;
                i++;                
                if(i >= txt.Length)
                    break;
            }
            if(isColoring)
                textTyping = textTyping.Insert(textTyping.Length - colorEnd.Length, txt[i].ToString());
            else
                textTyping += txt[i];
            textOutput.text = textTyping;
            // After T sets interrupt, the remaining characters are added with no sound or wait, so
            // the rest of the text appears within the same frame.
            if(!interrupt)
            {
                sfx.Play();
                yield return new WaitForSeconds(t);
            }
            i++;                     
        }       
        textTyping = string.Empty;
        typing = false;
        interrupt = false;
        yield return null;
    }
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.T))
            interrupt = true;
        if(!typing && canvasGroup.alpha == 1f && input.Etc(1))
        {
            canvasGroup.alpha = 0f;
            textOutput.text = string.Empty;
            FindObjectOfType<PlayerCamera>().EndInteract();
        }
    }
}
