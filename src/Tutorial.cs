/*
 * Runs a swipeable tutorial over sibling objects named Page1, Page2 and so on, showing one page at
 * a time with a row of dot indicators copied from two template objects. Releasing after a sideways
 * move larger than swipeDelta goes back or forward, while a tap advances. Moving past the last
 * page closes the tutorial, either through MenuController or by hiding the parent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    public GameObject pageIndicator;
    public GameObject pageIndicatorActive;
    public float swipeDelta = 0.4f;

    private float indicatorSpace;
    public bool useMenuController;

    List<GameObject> pages = new List<GameObject>();
    List<GameObject> pageIndicators = new List<GameObject>();

    private int currentPage;
    private bool swiped;
    Vector3 mousePos = Vector3.zero;

    void OnEnable()
    {
        // Enabling the tutorial again after it was left part-way restarts it at the first page.
        if (currentPage > 0)
        {
            currentPage = 0;
            RefreshPage();
        }
    }

    void Start()
    {
        // Pages are collected until the first missing name, so with Page1 and Page3 only Page1 is
        // used; at most 100 are read.
        for (int i = 0; i < 100; i++)
        {
            Transform wannabeChild = transform.parent.FindChild("Page" + (i + 1));
            if (wannabeChild != null)
            {
                pages.Add(wannabeChild.gameObject);
                wannabeChild.gameObject.SetActive(false);
            }
            else break;
        }

        if (pages.Count > 0)
        {
            pages[0].SetActive(true);
        }

        // Dot spacing is the x gap between the two templates, which are then hidden and used only
        // as sources for copies.
        indicatorSpace = Mathf.Abs(pageIndicator.transform.localPosition.x - pageIndicatorActive.transform.localPosition.x);
        pageIndicator.SetActive(false);
        pageIndicatorActive.SetActive(false);
        UpdateIndicators();
    }
    private void UpdateIndicators()
    {
        foreach (GameObject indicator in pageIndicators)
        {
            Destroy(indicator);
        }
        pageIndicators.Clear();
        for (int i = 0; i < pages.Count; i++)
        {
            GameObject PI = (i == currentPage) ? pageIndicatorActive : pageIndicator;
            GameObject newObj = Instantiate(PI) as GameObject;
            newObj.transform.parent = pageIndicator.transform.parent;
            Vector3 newPos = PI.transform.localPosition;
            // Dots are centered on zero: with 3 pages and spacing 10, x is -10, 0 and 10.
            newPos.x = (i - (pages.Count - 1f) / 2f) * indicatorSpace;
            newObj.transform.localPosition = newPos;
            newObj.transform.localScale = PI.transform.localScale;
            newObj.SetActive(true);
            pageIndicators.Add(newObj);
        }
    }
    void RefreshPage()
    {
        if (currentPage >= pages.Count)
        {
            if (useMenuController)
            {
                MenuController mc = Utils.FindSceneObject<MenuController>();
                mc.GetPlayerInfo().SetShowTutorial(false);
                mc.CloseMessage(transform.parent.parent.gameObject, false);
            }
            else transform.parent.gameObject.SetActive(false);
        }
        else
        {
            foreach (GameObject go in pages)
            {
                go.SetActive(false);
            }
            pages[currentPage].SetActive(true);
            UpdateIndicators();
        }
    }

    void OnPress(bool isDown)
    {
        if (isDown)
        {
            swiped = false;
            mousePos = Input.mousePosition;
        }
        else
        {
            // A positive delta means the pointer moved left, which goes to the next page; a
            // rightward swipe on the first page changes nothing.
            float mouseDelta = mousePos.x - Input.mousePosition.x;
            int prevPage = currentPage;
            if (Mathf.Abs(mouseDelta) > swipeDelta)
            {
                if (mouseDelta < 0 && currentPage > 0)
                {
                    currentPage--;
                }
                else if (mouseDelta > 0)
                {
                    currentPage++;
                }
                swiped = true;
            }
            else
            {
                currentPage++;
            }

            // A swipe that leaves the page unchanged skips the refresh, but a tap always
            // refreshes.
            if (prevPage != currentPage || !swiped)
                RefreshPage();
        }
    }
}
