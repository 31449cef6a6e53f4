/*
 * Switches a list of objects when this component is enabled, when it is enabled and disabled, or
 * when it is clicked, depending on target. Enable always turns the objects on and disable turns
 * them off, whatever activate says. Only a click uses activate, to set each object on, off or flip
 * its current state. Null entries are skipped.
 */
using UnityEngine;

public class ObjectsOnOff : MonoBehaviour
{
    public enum Switch { On, Off, Toggle };
    public Switch activate = Switch.Toggle;

    public enum Target { OnClick, OnEnable, OnEnableDisable };
    public Target target = Target.OnEnable;

    public GameObject[] objects;
    void OnEnable()
    {
        if (target == Target.OnEnable || target == Target.OnEnableDisable)
        {
            SwitchObjects(true);
        }
    }
    void OnDisable()
    {
        if (target == Target.OnEnableDisable)
        {
            SwitchObjects(false);
        }
    }
    void OnClick()
    {
        if (target == Target.OnClick)
        {
            SwitchObjects();
        }
    }
    private void SwitchObjects(bool active)
    {
        foreach (GameObject go in objects)
        {
            if (go != null)
                go.SetActive(active);
        }
    }
    private void SwitchObjects()
    {
        foreach (GameObject go in objects)
        {
            if (go != null)
                go.SetActive(activate == Switch.Toggle ? !go.activeSelf : activate == Switch.On ? true : false);
        }
    }
}
