using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the text of key in the current language on the Text beside it, at its start and on every
/// language change.
/// </summary>
public class Translate : MonoBehaviour
{
    public string key;

    void Start()
    {
        Game.instance.translations.AddListener(this);
        OnLanguageChanged();
    }

    public void OnLanguageChanged()
    {
        GetComponent<Text>().text = Game.instance.translations.Get(key);
    }
}
