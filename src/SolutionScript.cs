/*
 * Draws a hint path over a drag list, starting from a chosen drag index, in one of two styles.
 * UpdateArrow1 resamples the drag into evenly spaced dots, places start and end markers and spawns
 * a line point for each remaining drag sample. UpdateArrow2 walks the drag backward, keeping
 * points more than 1.2 units apart, and feeds them to the LineRenderer along with start, end and
 * every-third dot prefabs. Both methods record their spawned objects in objects and remember
 * lastDragIndex, so a call with the same index is skipped and CleanUp removes the previous drawing
 * first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DigIt;

public class SolutionScript : MonoBehaviour
{
    /// <summary>
    /// Holds every instance spawned by the update methods; CleanUp destroys them and empties the
    /// list.
    /// </summary>
    public List<Transform> objects = new List<Transform>();
    [HideInInspector]
    public int lastDragIndex = -1;
    public Transform startPrefab;
    public Transform dotPrefab;
    public Transform endPrefab;
    public LineRenderer line;
    public Transform startTRN;
    public Transform endTRN;
    public Transform linePointPrefab;

    const float zPos = -0.70f;

    int progress;

    void Start()
    {
        CleanUp();
    }

    public void CleanUp(bool reset = true)
    {
        line.gameObject.SetActive(false);
        for (int i = 0; i < objects.Count; i++)
        {
            Destroy(objects[i].gameObject);
        }
        objects.Clear();
        // Resetting the cached index forces the next UpdateArrow call to redraw, even for the same
        // index.
        lastDragIndex = -1;
        // UpdateArrow1 passes false here to keep the LineRenderer's existing positions.
        if (reset)
            line.positionCount = 0;

        if (startTRN != null)
            startTRN.gameObject.SetActive(false);
        if (endTRN != null)
            endTRN.gameObject.SetActive(false);
    }

    public void UpdateArrow1(List<DragPos> dragList, int fromIndex)
    {
        // Only the index is compared, so samples appended to dragList are not drawn until
        // fromIndex changes.
        if (fromIndex == lastDragIndex)
        {
            return;
        }
        CleanUp(false);

        // 1 - generate list of points from original drag list //////////////////////////

        float totalDistance = 0;
        int textAnchorPoint = -1;
        if (fromIndex < dragList.Count)
        {
            line.gameObject.SetActive(true);

            List<Vector2> fullPointList = new List<Vector2>();
            // Densifying starts from the first drag sample, not from fromIndex; textAnchorPoint
            // later marks where the fromIndex part begins.
            Vector2 lastItemPos = dragList[0].ToVector2();
            fullPointList.Add(lastItemPos);

            for (int i = 0; i < dragList.Count; i++)
            {
                if (i == fromIndex)
                {
                    // Records the fullPointList index of the next point to be added, where the
                    // path from sample fromIndex starts.
                    textAnchorPoint = fullPointList.Count;
                }
                Vector2 curItemPos = dragList[i].ToVector2();
                Vector2 lineVector = curItemPos - lastItemPos;
                // Samples within 0.01 of the last kept point are skipped, so pauses in the drag
                // add nothing.
                if (lineVector.magnitude > 0.01f)
                {
                    Vector2 sectionVector = lineVector.normalized * 0.1f;
                    // Fills in points 0.1 apart over whole units only: a 2.35-long step adds 19
                    // points at 0.1 to 1.9 and then the sample itself, while steps under 1 unit
                    // add none.
                    for (int j = 1; j < Mathf.FloorToInt(lineVector.magnitude) * 10; j++)
                    {
                        fullPointList.Add(lastItemPos + j * sectionVector);
                    }
                    totalDistance += lineVector.magnitude;
                    lastItemPos = curItemPos;
                    fullPointList.Add(lastItemPos);
                }
            }

            // 2 - generate list of points to obtain even spacing /////////////////////////

            float idealSpace = 2f;
            // remainder is totalDistance modulo 2 and is spread into the spacing; for example, a
            // total of 7 gives a remainder of 1 and a finalSpace of 2.5.
            float remainder = totalDistance - (idealSpace * Mathf.FloorToInt(totalDistance / idealSpace));
            float finalSpace = idealSpace + (remainder / idealSpace);

            List<Vector2> evenSpaceList = new List<Vector2>();

            Vector2 lastPos = fullPointList[0];
            evenSpaceList.Add(lastPos);

            progress++;

            for (int i = 0; i < fullPointList.Count - 1; i++)
            {
                Vector2 pos = fullPointList[i];
                Vector2 lineVector = pos - lastPos;
                if (i == textAnchorPoint)
                {
                    textAnchorPoint = evenSpaceList.Count;
                }
                // A point is kept once it lies more than finalSpace from the previously kept
                // point.
                if (lineVector.magnitude > finalSpace)
                {
                    lastPos = pos;
                    evenSpaceList.Add(pos);
                }
            }

            // 3 - make sure final point doesn't get too close to mouse

            Vector2 mousePos = dragList[dragList.Count - 1].ToVector2();

            bool addMousePos = true;
            if (evenSpaceList.Count > 1)
            {
                Vector2 toPos = evenSpaceList[evenSpaceList.Count - 2];
                Vector2 fromPos = evenSpaceList[evenSpaceList.Count - 1];
                // The mouse point is appended only if it lies ahead of the last kept point along
                // the last segment; with kept points (0,0) and (2,0), a mouse at (1,0) gives a dot
                // product of −2 and is dropped.
                addMousePos = Vector2.Dot(fromPos - toPos, mousePos - fromPos) >= 0;
            }
            if (addMousePos)
            {
                evenSpaceList.Add(mousePos);
            }

            // 4 - show markers

            Vector2 nextPos = dragList[fromIndex].ToVector2();
            // The start marker sits on the raw sample at fromIndex, not on a resampled point.
            startTRN.position = new Vector3(nextPos.x, nextPos.y, zPos);
            startTRN.gameObject.SetActive(true);

            // The end marker needs a direction taken from the last two points, so it is shown only
            // when there are more than two.
            if (evenSpaceList.Count > 2)
            {
                Vector2 endPos = evenSpaceList[evenSpaceList.Count - 1];
                endTRN.position = new Vector3(endPos.x, endPos.y, zPos);
                Vector2 adjacentPos = evenSpaceList[evenSpaceList.Count - 2];
                endTRN.eulerAngles = new Vector3(0, 0, RSMath.GetAngle(endPos.x - adjacentPos.x, endPos.y - adjacentPos.y, false));
                endTRN.gameObject.SetActive(true);
            }

            for (int i = 0; i < evenSpaceList.Count; i++)
            {
                // Dots are placed only from the remapped anchor onward, so the stretch before
                // fromIndex has none.
                if (i >= textAnchorPoint)
                {
                    Transform obj = Instantiate<Transform>(dotPrefab);
                    obj.position = new Vector3(evenSpaceList[i].x, evenSpaceList[i].y, zPos);
                    obj.SetParent(transform);

                    objects.Add(obj);
                }
            }

            // 5 - show line

            for (int i = 0; i < dragList.Count; i++)
            {
                // Spawns one line point for each raw sample from fromIndex on, parented to the
                // line object at z −1.
                if (i >= fromIndex)
                {
                    Transform obj = Instantiate<Transform>(linePointPrefab);
                    obj.SetParent(line.transform);

                    Vector2 pos = dragList[i].ToVector2();
                    obj.position = new Vector3(pos.x, pos.y, -1f);

                    objects.Add(obj);
                }
            }

        }
        // The index is recorded even when nothing was drawn, so the same out-of-range index is not
        // retried.
        lastDragIndex = fromIndex;
    }

    public void UpdateArrow2(List<DragPos> dragList, int fromIndex)
    {
        if (fromIndex == lastDragIndex)
        {
            return;
        }
        // A full CleanUp also clears the LineRenderer positions.
        CleanUp();

        if (fromIndex < dragList.Count)
        {
            line.gameObject.SetActive(true);

            line.positionCount = dragList.Count - fromIndex;
            for (int i = fromIndex; i < dragList.Count; i++)
            {
                line.SetPosition(i - fromIndex, dragList[i].ToVector2());
            }

            float idealSpace = 1.2f;
            int finalIndex = Mathf.Max(0, dragList.Count - 1);
            // The walk starts at the last sample, but that sample is not added; the first kept
            // point is the first earlier sample more than 1.2 from it.
            Vector2 lastPos = dragList[finalIndex].ToVector2();
            Vector2 p1 = dragList[fromIndex].ToVector2();

            List<Vector2> pos2List = new List<Vector2>();

            // Collects points from the end of the drag back toward fromIndex, so pos2List runs
            // end-first; for example, samples at x 0, 0.5, …, 3 with fromIndex 0 keep only 1.5,
            // and then 0 is appended.
            for (int i = dragList.Count - 1; i > fromIndex; i--)
            {
                Vector2 p2 = dragList[i].ToVector2();
                if ((p2 - lastPos).magnitude > idealSpace)
                {
                    lastPos = p2;
                    pos2List.Add(lastPos);
                }
            }
            Vector2 finalPos = dragList[fromIndex].ToVector2();
            pos2List.Add(finalPos);

            if (pos2List.Count - 2 >= 0)
            {
                // Drops the last kept point if it crowds the start point, so the gap before the
                // start marker stays at least 1.2.
                if ((pos2List[pos2List.Count - 2] - finalPos).magnitude < idealSpace)
                    pos2List.RemoveAt(pos2List.Count - 2);
            }

            line.positionCount = pos2List.Count;
            for (int i = 0; i < pos2List.Count; i++)
            {
                // The last entry is the drag's start point and gets the start prefab; with a
                // single entry, this branch wins over the end branch.
                if (i == pos2List.Count - 1)
                {
                    Transform obj = Instantiate<Transform>(startPrefab);
                    obj.position = new Vector3(pos2List[i].x, pos2List[i].y, -0.5f);

                    objects.Add(obj);

                }
                else if (i == 0)
                {
                    // Entry 0 lies nearest the end of the drag and gets the end prefab, rotated
                    // along the direction from entry 1 to entry 0.
                    Transform obj = Instantiate<Transform>(endPrefab);
                    obj.position = new Vector3(pos2List[i].x, pos2List[i].y, -0.5f);

                    int next = i + 1;
                    if (next > pos2List.Count - 1)
                        next = pos2List.Count - 1;
                    obj.eulerAngles = new Vector3(0, 0, RSMath.GetAngle(pos2List[i].x - pos2List[next].x, pos2List[i].y - pos2List[next].y, false));

                    objects.Add(obj);

                }
                else if (i % 3 == 0)
                {
                    Transform obj = Instantiate<Transform>(dotPrefab);
                    obj.position = new Vector3(pos2List[i].x, pos2List[i].y, -0.5f);

                    objects.Add(obj);
                }
                line.SetPosition(i, pos2List[i]);
            }
        }
        lastDragIndex = fromIndex;
    }

}
