/*
 * Wraps a Unity GameObject cloned from a shared template that carries LocalMonobehaivor, and links
 * that component back to the wrapper so it is updated each frame. Exposes name, local position,
 * yaw, uniform scale and a parent among wrappers. Yaw is applied at once, or with openSmooth
 * stored as a target that Update eases toward with SmoothDampAngle until it is within 0.01
 * degrees.
 */
using System.Collections.Generic;
using UnityEngine;

using Random = UnityEngine.Random;
using FireEngine;

public class LocalGameObject : ILocalGameObject {
    /// <summary>
    /// Static and created on the first construction, then shared by every instance.
    /// </summary>
    static GameObject m_Template;


    IKernel m_Kernel;
    Transform m_Root;
    ILocalGameObject m_Parent;

    GameObject m_Object;
    Transform m_Trans;
    LocalMonobehaivor m_LocalMonobehaivor;
    GameObject test;

    public ILocalGameObject parent {
        get {   return m_Parent;    }
        set {
            m_Parent = value;
            if(m_Parent != null) {
                // value must be a LocalGameObject, since its transform is read directly.
                m_Trans.parent = (m_Parent as LocalGameObject).m_Trans;
            }
            else {
                // A null parent puts the object back under the root given at construction.
                m_Trans.parent = m_Root;
            }
        }
    }
    public bool openSmooth {
        get;
        set;
    }
    public string name {
        get {   return m_Object.name;    }
        set {   m_Object.name = value;  }
    }
    public float posX   {
        get { return m_Trans.localPosition.x;    }
    }
    public float posY   {
        get { return m_Trans.localPosition.y;    }
    }
    public float posZ   {
        get { return m_Trans.localPosition.z;    }
    }
    public float orient {
        get {   return m_Trans.localEulerAngles.y;    }
        set {
            // With smoothing off the yaw is applied at once; with it on, the value is stored as the
            // target that Update turns toward.
            if (!openSmooth) {
                Vector3 rotation = m_Trans.localEulerAngles;
                rotation.y = value;
                m_Trans.localEulerAngles = rotation;
            }
            else {
                m_FinalOrient = value;
                m_IsNeedSmoothOrient = true;
            }
        }
    }
    public float scale {
        // Only the y axis is read back; the setter writes all three axes.
        get {   return m_Trans.localScale.y;    }
        set {   m_Trans.localScale = new Vector3(value,value,value);    }
    }
    public GameObject gameObject {
        get {   return m_Object;  }
    }
    public Transform transform {
        get {   return m_Trans; }
    }
    public LocalMonobehaivor monobehaivor {
        get {   return m_LocalMonobehaivor; }
    }

    float m_FinalOrient;
    bool m_IsNeedSmoothOrient;
    Vector3 m_OrientVelocity;

    /// <summary>
    /// root may be null, which leaves the clone at the scene's top level.
    /// </summary>
    public LocalGameObject(IKernel kernel, string name, Transform root) {
        if (m_Template == null) {   CreateTemplate();    }
        m_Kernel = kernel;
        m_Root = root;
        m_Object = GameObject.Instantiate(m_Template);
        m_Object.name = name;
        m_Trans = m_Object.transform;
        // Setting parent keeps the clone's world position, which is the template's origin.
        m_Trans.parent = root;

        // Without this back-link the component's Update would do nothing for this object.
        m_LocalMonobehaivor = m_Object.GetComponent<LocalMonobehaivor>();
        m_LocalMonobehaivor.localGameObject = this;
    }

    // for debug
    private GameObject[] subTest = new GameObject[5];
    private List<Vector3> m_VecList = new List<Vector3>();
    private Vector3 m_CurSetPos = Vector3.zero;

    private void CreateTemplate() {
        if (m_Template == null) {
            m_Template = new GameObject("LocalGameObjectWaitInit");
            m_Template.transform.position = Vector3.zero;
            m_Template.AddComponent<LocalMonobehaivor>();
        }
    }

    /// <summary>
    /// Turns the yaw toward the smoothing target, once a frame from LocalMonobehaivor.
    /// </summary>
    public void Update(float deltaTime) {
        if (!m_IsNeedSmoothOrient) {
            return;
        }
        Vector3 rotation = m_Trans.localEulerAngles;
        // SmoothDampAngle takes the short way around, so going from 350 to 10 turns 20 degrees;
        // the y of m_OrientVelocity carries velocity between frames.
        rotation.y = Mathf.SmoothDampAngle(rotation.y, m_FinalOrient, ref m_OrientVelocity.y, m_OrientSmoothTime, m_OrientMaxSmoothSpeed, deltaTime);
        m_Trans.localEulerAngles = rotation;
        // Once within 0.01 degrees smoothing stops without snapping to the exact target.
        if (Mathf.Abs(Mathf.DeltaAngle(rotation.y, m_FinalOrient)) < 0.01f) {
            m_IsNeedSmoothOrient = false;
        }
    }

    private List<Vector3> m_PathList = new List<Vector3>();
    private LineRenderer m_MovePathRender;

    

    private int m_OperateBlockValue = 0;

    /// <summary>
    /// Sets the yaw at once and cancels any smoothing whatever openSmooth is.
    /// </summary>
    public void SetForceOrient(float orient) {
        Vector3 curOrient = m_Trans.localEulerAngles;
        curOrient.y = orient;
        m_Trans.localEulerAngles = curOrient;

        // Keeps the target in line with the current yaw.
        m_FinalOrient = orient;
        m_IsNeedSmoothOrient = false;
    }

    float m_OrientSmoothTime = 0.02f;
    float m_OrientSmoothSpeed = 5000.0f;
    float m_OrientMaxSmoothSpeed = 5000.0f;

    /// <summary>
    /// Takes effect on the next Update step: smoothTime roughly sets how long reaching the target
    /// takes and maxSmoothSpeed caps degrees per second.
    /// </summary>
    public void SetOrientSmooth(float smoothTime, float smoothSpeed, float maxSmoothSpeed) {
        m_OrientSmoothTime = smoothTime;
        m_OrientSmoothSpeed = smoothSpeed;
        m_OrientMaxSmoothSpeed = maxSmoothSpeed;
    }

    /// <summary>
    /// Unity destroys the object at the end of the frame; the wrapper still holds its references.
    /// </summary>
    public void DestroySelf() {
        if (m_Object != null) {
            GameObject.Destroy(m_Object);
        }
    }

    /// <summary>
    /// The position is relative to the current parent transform.
    /// </summary>
    public void SetPostion(float x, float y, float z) {
        m_Trans.localPosition = new Vector3(x, y, z);
    }
}
