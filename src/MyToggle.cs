using UnityEngine;
using UnityEngine.UI;

public class MyToggle : MonoBehaviour
{
    public Toggle aToggle;
    public Text aText;
    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public bool isOn()
    {
        return aToggle.isOn;
    }

    public void SetName(string _Name)
    {
        this.aText.text = _Name;
    }
}
