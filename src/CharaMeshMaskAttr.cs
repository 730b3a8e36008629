/*
 * Hides its GameObject when any given mask character appears in m_meshMaskAttrDelName, and shows
 * it otherwise.
 */
using UnityEngine;

public class CharaMeshMaskAttr : MonoBehaviour {

    [SerializeField]
    private string m_meshMaskAttrDelName = string.Empty;

    public string meshMaskAttrDelName { get { return m_meshMaskAttrDelName; } }
    


    public void SetActive(char[] _maskAttr)
    {
        // An empty mask array or an empty name string leaves the object active.
        bool actv = true;
        foreach (char attr in _maskAttr)
        {
            if (meshMaskAttrDelName.IndexOf(attr) < 0) { continue; }
            else
            {
                actv = false; break;
            }
        }

        this.gameObject.SetActive(actv);
    }
}
