using UnityEngine;

/// <summary>
/// Component on every wrapped object that points back to its LocalGameObject.
/// </summary>
public class LocalMonobehaivor : MonoBehaviour {
    LocalGameObject m_LocalGameObject;
    internal LocalGameObject localGameObject {
        get {   return m_LocalGameObject;   }
        set {   m_LocalGameObject = value;  }
    }
}
