using UnityEngine;

/// <summary>
/// Component on every wrapped object that points back to its LocalGameObject and updates it
/// once a frame.
/// </summary>
public class LocalMonobehaivor : MonoBehaviour {
    LocalGameObject m_LocalGameObject;
    internal LocalGameObject localGameObject {
        get {   return m_LocalGameObject;   }
        set {   m_LocalGameObject = value;  }
    }

    void Update() {
        // The shared template carries this component too, with no wrapper behind it.
        if (m_LocalGameObject != null) {
            m_LocalGameObject.Update(Time.deltaTime);
        }
    }
}
