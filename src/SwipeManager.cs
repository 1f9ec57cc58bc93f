/*
 * Turns drag events into single four-way swipes. The drag handlers only record the pointer
 * position. Update compares it with the previous frame and converts the move into inches per
 * second with Screen.dpi. Reaching 2.5 starts a swipe and fires OnSwipe once. The swipe then stays
 * active, with no repeat events, until speed falls to 0.25 or less or the direction turns 120
 * degrees or more from where it started.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SwipeManager : Singleton<SwipeManager>, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    #region Members
    private Vector2 lastPosition;
    private Vector2 position;

    private bool swipeActive;
    private float swipeActivatedAngle;

    private const float swipeDeactivateSpeed = 0.25f;
    private const float swipeActivateSpeed = 2.5f;
    private const float swipeRemainActiveAngle = 120.0f;

    #endregion

    #region Handlers

    public Handler<Point> OnSwipe;

    #endregion

    #region Functions

    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
        // Each new drag clears any active swipe and measures from the press point.
        swipeActive = false;
        lastPosition = eventData.position;
    }

    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        position = eventData.position;
    }

    void IEndDragHandler.OnEndDrag(PointerEventData eventData)
    {
        position = eventData.position;
    }

    private void Update()
    {
        Vector2 difference = position - lastPosition;
        lastPosition = position;

        // A zero dpi or frame time gives NaN or infinity; that frame is skipped and lastPosition
        // still moves on.
        float movementSpeed = difference.magnitude / Screen.dpi / Time.deltaTime;
        if(float.IsNaN(movementSpeed) || float.IsInfinity(movementSpeed))
        {
            return;
        }

        // calculate swipe angle
        float angle = GetSwipeAngle(difference);

        // deactivate swipe if user slows down
        if (swipeActive)
        {
            swipeActive = movementSpeed > swipeDeactivateSpeed;
        }

        // deactivate swipe if user's finger direction changes too much
        if (swipeActive)
        {
            float directionPolarGap = Mathf.Abs(angle - swipeActivatedAngle);
            // This folds the gap into 0 to 180. Example: 350 and 10 give 340, then 180 - 160 = 20.
            directionPolarGap = 180.0f - Mathf.Abs(directionPolarGap - 180.0f); // taking into account only the polar gap between the two angles

            swipeActive = directionPolarGap < swipeRemainActiveAngle;
        }

        // activate/maintain swipe if user's speed is fast enough 
        if (!swipeActive && movementSpeed >= swipeActivateSpeed)
        {
            swipeActive = true;
            swipeActivatedAngle = angle;

            Swipe(swipeActivatedAngle);
        }
    }

    private float GetSwipeAngle(Vector2 direction)
    {
        // Atan2(x, y) measures clockwise from up: up is 0 and right is 90. Adding 360 keeps the
        // value positive before the 18 degree shift and the modulo.
        float angle = Mathf.Atan2(direction.x, direction.y) * Mathf.Rad2Deg;
        angle += 360.0f;
        angle -= 18.0f;
        angle %= 360.0f;

        return angle;
    }

    private void Swipe(float angle)
    {
        // Example: 100 / 90 = 1.11 rounds to 1, while 350 rounds to 4, not 0.
        int directionNum = Mathf.RoundToInt(angle / 90.0f);

        Point moveDirection = Point.Direction(directionNum);

        OnSwipe.Invoke(moveDirection);
    }

    #endregion
}
