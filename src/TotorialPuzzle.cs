/*
 * Sets up and runs a one-level jigsaw tutorial from this object's children. Child 0 is placed at
 * the world origin, and every later child is a piece whose scene position is recorded as its home.
 * OnEnable calls PieceSettingStart, which chains GameObjectSetting, PieceCountSetting,
 * PiecePositionSetting, PiecePositionMove, ShufflePiece and PieceAvoidAnimation. That chain gives
 * pieces colliders, lays them on a grid around the middle, shuffles them and fades them in.
 * SnapToOriginalPos and HintMove pull pieces home; snapping the highest-index piece runs
 * SuccessCheck, and a full solve plays SuccessAnimation and, two seconds later, records the win
 * and opens TutorialIngameUI's popup.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class TotorialPuzzle : MonoBehaviour
{
    /// <summary>
    /// Set on every enable; TutorialIngameUI reads piece and pieceOriginalPosition through it.
    /// </summary>
    public static TotorialPuzzle Instance;
    public Color bgColor;
    public GameObject[] piece;
    /// <summary>
    /// Home positions, read from the children's scene layout in GameObjectSetting before any piece
    /// is moved; snapping, success and hints all measure against them.
    /// </summary>
    public Vector3[] pieceOriginalPosition;
    private Vector3[] pieceRandomPosition;
    /// <summary>
    /// Candidate positions: slot 0 is the origin for piece[0], later slots come from
    /// PiecePositionSetting.
    /// </summary>
    private List<Vector3> transList = new List<Vector3>();
    public int myIndex;
    /// <summary>
    /// Set once every piece is home; afterwards SnapToOriginalPos skips its snapping loop.
    /// </summary>
    public bool itsSucessed;

    private void OnEnable()
    {
        Instance = this;
        myIndex = 0;
        itsSucessed = false;
        this.PieceSettingStart();
    }

    public void PieceSettingStart()
    {
        // Each pass reallocates the arrays, so only the last pass counts: all three end with
        // childCount slots, e.g. 12 children give 12-element arrays.
        for (int i = 0; i <= this.transform.childCount; i++)
        {
            piece = new GameObject[i];
            pieceOriginalPosition = new Vector3[i];
            pieceRandomPosition = new Vector3[i];
        }

        GameObjectSetting();
        // Flash the camera to white, then tint it to bgColor over 2 s after a 0.3 s delay.
        Camera.main.backgroundColor = new Color(1, 1, 1);
        Camera.main.DOColor(bgColor, 2f).SetDelay(0.3f);
    }

    private void GameObjectSetting()
    {
        for (int i = 0; i < piece.Length; i++)
        {
            // Child order defines piece order, so index i pairs with pieceOriginalPosition[i]
            // everywhere else.
            piece[i] = this.transform.GetChild(i).gameObject;
            pieceOriginalPosition[i] = piece[i].transform.position;

            // Piece 0 gets no collider and keeps its sorting order.
            if (i > 0)
            {
                if (piece[i].GetComponent<BoxCollider2D>() == null)
                {
                    piece[i].AddComponent<BoxCollider2D>();

                    if (piece[i].GetComponent<BoxCollider2D>() != null)
                    {
                        float widthCalculate;
                        float heightCalculate;

                        // Enlarge the new collider: widths up to 0.5 grow 35%, wider ones 20%;
                        // heights up to 0.8 grow 65%, taller ones 30%. E.g. a 0.4 by 0.6 box
                        // becomes 0.54 by 0.99, and its offset moves down by a tenth of the
                        // height, 0.099.
                        if (piece[i].GetComponent<BoxCollider2D>().size.x <= 0.5f)
                            widthCalculate = piece[i].GetComponent<BoxCollider2D>().size.x * 1.35f;
                        else
                            widthCalculate = piece[i].GetComponent<BoxCollider2D>().size.x * 1.2f;

                        if (piece[i].GetComponent<BoxCollider2D>().size.y <= 0.8f)
                            heightCalculate = piece[i].GetComponent<BoxCollider2D>().size.y * 1.65f;
                        else
                            heightCalculate = piece[i].GetComponent<BoxCollider2D>().size.y * 1.3f;

                        float offsetYPos = heightCalculate * 0.1f;

                        piece[i].GetComponent<BoxCollider2D>().offset = new Vector2(0, -offsetYPos);
                        piece[i].GetComponent<BoxCollider2D>().size = new Vector2(widthCalculate, heightCalculate);
                    }
                }

                // Loose pieces draw at order 2; SnapToOriginalPos drops placed ones to 1 so loose
                // pieces draw on top.
                piece[i].GetComponent<SpriteRenderer>().sortingOrder = 2;
            }
        }

        PieceCountSetting();
    }

    private void PieceCountSetting()
    {
        int x = 0;
        int y = 0;

        // Pick grid columns (x) and rows (y) from the piece count; e.g. 15 pieces fall in 11 to 20
        // and get 5 by 6. Above 104 pieces only a message is logged and both stay 0.
        if (piece.Length <= 10)
        {
            x = 4;
            y = 4;
        }

        if (piece.Length > 10 && piece.Length <= 20)
        {
            x = 5;
            y = 6;
        }

        if (piece.Length > 20 && piece.Length <= 30)
        {
            x = 6;
            y = 7;
        }

        if (piece.Length > 30 && piece.Length <= 42)
        {
            x = 6;
            y = 10;
        }

        if (piece.Length > 42 && piece.Length <= 65)
        {
            x = 7;
            y = 13;
        }

        if (piece.Length > 65 && piece.Length <= 104)
        {
            x = 9;
            y = 16;
        }

        if (piece.Length > 104)
        {
            Debug.Log("Too many Piece Over 65 ");
        }

        PiecePositionSetting(x, y);
    }

    private void PiecePositionSetting(int x, int y)
    {
        int maxHorizontal = x;
        int maxVertical = y;
        Vector3 blackPiecePosition = Vector3.zero;

        transList.Clear();
        transList.Add(blackPiecePosition);

        // Rows spread over y from -4.5 to 4.5 and columns over x from -2.8 to 2.8, excluding the
        // edges: with 4 rows, row 1 sits at 1/5*9-4.5 = -2.7; with 4 columns, column 1 sits at
        // 1/5*5.6-2.8 = -1.68.
        for (int j = 1; j <= maxVertical; j++)
        {
            float yPos = ((float) j / (maxVertical + 1)) * 9f - 4.5f;

            for (int i = 1; i <= maxHorizontal; i++)
            {
                // Each rule, keyed by the row count, skips a central block of cells so slots ring
                // the middle; for the 4 by 4 grid rows 2 to 3 and columns 2 to 3 are skipped,
                // leaving 12 cells plus the origin slot.
                if (maxVertical == 4 && (1 < j && j < 4)
                    && (i == 2 || i == 3))
                {
                    continue;
                }

                if (maxVertical == 6 && (2 < j && j < 5)
                    && (i == 2 || i == 3 || i == 4))
                {
                    continue;
                }

                if (maxVertical == 7 && (2 < j && j < 6)
                    && (i == 2 || i == 3 || i == 4 || i == 5))
                {
                    continue;
                }

                if (maxVertical == 10 && (3 < j && j < 8)
                    && (i == 2 || i == 3 || i == 4 || i == 5))
                {
                    continue;
                }

                if (maxVertical == 13 && (3 < j && j < 8)
                    && (i == 2 || i == 3 || i == 4 || i == 5 || i == 6))
                {
                    continue;
                }

                if (maxVertical == 16 && (4 < j && j < 13)
                    && (i == 3 || i == 4 || i == 5 || i == 6 || i == 7))
                {
                    continue;
                }

                float xPos = ((float) i / (maxHorizontal + 1)) * 5.6f - 2.8f;
                // Every grid slot has z = 1.
                Vector3 nextPosition = new Vector3(xPos, yPos, 1);
                transList.Add(nextPosition);
            }
        }

        PiecePositionMove();
    }

    private void PiecePositionMove()
    {
        // Piece i takes slot i, so piece 0 lands on the origin; transList needs at least
        // piece.Length entries.
        for (int i = 0; i < piece.Length; i++)
        {
            piece[i].transform.position = transList[i];
        }

        // Shuffle runs before ColliderOff, so among pieces only piece 1 keeps an enabled collider
        // until ColliderOn.
        ShufflePiece();
        ColliderOff();
    }

    public void ColliderOff()
    {
        // Starts at 2, so piece 1 keeps its collider; piece 0 never got one.
        for (int i = 2; i < piece.Length; i++)
        {
            piece[i].GetComponent<BoxCollider2D>().enabled = false;
        }
    }

    public void ColliderOn()
    {
        // Re-enables every piece collider from index 2; HintMove calls it first.
        for (int i = 2; i < piece.Length; i++)
        {
            piece[i].GetComponent<BoxCollider2D>().enabled = true;
        }
    }

    private void ShufflePiece()
    {
        // Moves piece i to a random slot from i+1 to Count-2 (the int upper bound of Random.Range
        // is exclusive) and sends whichever other piece held that slot to piece i's old spot, so
        // each step is a swap and pieces keep distinct slots.
        for (int i = 1; i < piece.Length; i++)
        {
            int random = Random.Range(i + 1, (transList.Count - 1));

            if (piece[i] == null)
                continue;

            Vector3 originalPiecePutPos = piece[i].transform.position;

            piece[i].transform.position = transList[random];

            for (int j = 1; j < piece.Length; j++)
            {
                if (i == j)
                    continue;

                if (piece[j].transform.position == piece[i].transform.position)
                    piece[j].transform.position = originalPiecePutPos;
            }
        }

        PieceAvoidAnimation();
    }

    void PieceAvoidAnimation()
    {
        // Give piece 0 the same z = 1 as the grid slots.
        Vector3 blackPiecePosition = piece[0].transform.position;
        blackPiecePosition.z = 1;
        piece[0].transform.position = blackPiecePosition;

        // Stagger fade-ins across one second: with 10 pieces, piece j starts after 0.1*j s, the
        // last at 0.9 s.
        float fadeDelay = (1.0f / piece.Length) * 1f;

        // Piece 0 fades in over 1 s with no delay; the others fade over 0.5 s each.
        Color a = piece[0].GetComponent<SpriteRenderer>().color;
        a.a = 0.0f;
        piece[0].GetComponent<SpriteRenderer>().color = a;
        piece[0].GetComponent<SpriteRenderer>().DOFade(1f, 1.0f);

        for (int j = 1; j < piece.Length; j++)
        {
            Color c = piece[j].GetComponent<SpriteRenderer>().color;
            c.a = 0.0f;
            piece[j].GetComponent<SpriteRenderer>().color = c;

            float putAnimationDelay = fadeDelay * j;

            piece[j].GetComponent<SpriteRenderer>().DOFade(1f, 0.5f).SetDelay(putAnimationDelay);
        }
    }

    public void SnapToOriginalPos()
    {
        // Once solved, snapping is skipped but the first-move check below still runs.
        if (!itsSucessed)
        {
            for (var i = 1; i < piece.Length; i++)
            {
                var distance = Vector2.Distance(piece[i].transform.position, pieceOriginalPosition[i]);

                // A piece within 0.3 units of home tweens onto it in 0.1 s; SuccessCheck runs only
                // from the tween of the highest-index piece.
                if (distance < 0.3f)
                {
                    if (i < (piece.Length - 1))
                        piece[i].transform.DOMove(pieceOriginalPosition[i], 0.1f);
                    else
                        piece[i].transform.DOMove(pieceOriginalPosition[i], 0.1f).OnComplete(SuccessCheck);

                    // An enabled collider marks a piece not yet locked, so the click sound, the
                    // ghost copy growing to 1.4 while fading, and the squash-and-bounce play once
                    // per placement rather than on every later call.
                    if ((piece[i].GetComponent<PolygonCollider2D>() != null && piece[i].GetComponent<PolygonCollider2D>().enabled) ||
                        (piece[i].GetComponent<BoxCollider2D>() != null && piece[i].GetComponent<BoxCollider2D>().enabled))
                    {
                        if (SoundManager.Instance != null)
                            SoundManager.Instance.PlayEffect("click");

                        GameObject go = Instantiate(piece[i], piece[i].transform.position, Quaternion.identity);
                        go.transform.DOScale(1.4f, 0.5f);
                        go.GetComponent<SpriteRenderer>().DOFade(0.8f, 0.0f);
                        go.GetComponent<SpriteRenderer>().DOFade(0.0f, 0.5f);

                        piece[i].transform.DOScale(0.75f, 0.0f);
                        piece[i].transform.DOScale(1f, 0.25f).SetDelay(0.05f)
                            .SetEase(Ease.OutBack);
                    }

                    // Disable both collider kinds to lock the piece, then draw it below loose
                    // pieces.
                    if (piece[i].GetComponent<PolygonCollider2D>() != null)
                        piece[i].GetComponent<PolygonCollider2D>().enabled = false;

                    if (piece[i].GetComponent<BoxCollider2D>() != null)
                        piece[i].GetComponent<BoxCollider2D>().enabled = false;

                    piece[i].GetComponent<SpriteRenderer>().sortingOrder = 1;
                }
            }
        }

        // Report the first placement when piece 1 is within 0.2 of home; isFirstMoved keeps this
        // from repeating.
        if ((Vector2.Distance(piece[1].transform.position, pieceOriginalPosition[1]) < 0.2f) &&
            !TutorialIngameUI.Instance.isFirstMoved)
        {
            TutorialIngameUI.Instance.FirstPuzzleSuccessed();
        }
    }

    private void SuccessCheck()
    {
        int successNum = 0;

        for (int i = 1; i < piece.Length; i++)
        {
            var distance = Vector2.Distance(piece[i].transform.position, pieceOriginalPosition[i]);

            // Tighter than the 0.3 snap radius, so only pieces whose tween has landed count;
            // success needs all piece.Length-1 movable pieces, e.g. 11 of 12 children.
            if (distance < 0.05)
            {
                successNum++;

                if (successNum == (piece.Length - 1))
                {
                    itsSucessed = true;
                    SuccessAnimation();
                }
            }
        }
    }

    private void SuccessAnimation()
    {
        if (SoundManager.Instance != null)
            SoundManager.Instance.PlayEffect("ui_puzzle_success");

        Color whiteColor = new Color(1, 1, 1);
        // Flash the camera white instantly, then return to bgColor over 5.5 s.
        Camera.main.DOColor(whiteColor, 0.0f);
        Camera.main.DOColor(bgColor, 5.5f).SetDelay(0.2f);

        // Hide piece 0, then re-fade the rest in over 5 s each, piece i starting at i/piece.Length
        // s; with 10 pieces the last starts at 0.9 s.
        piece[0].GetComponent<SpriteRenderer>().DOFade(0.0f, 0.0f);

        for (int i = 1; i < piece.Length; i++)
        {
            float animationStart = 1.0f / piece.Length;
            float delay = animationStart * i;

            piece[i].GetComponent<SpriteRenderer>().DOFade(0.0f, 0.0f);
            piece[i].GetComponent<SpriteRenderer>().DOFade(1.0f, 5f).SetDelay(delay);
        }
 
        // UISuccessCall runs 2 s later, called by name through Invoke.
        Invoke("UISuccessCall",2f);
    }

    void UISuccessCall()
    {
        string successKey = "Success";

        // Appending 0 gives the key "Success0", matching isSuccessed[0].
        successKey += 0;

        GameDataManager.Instance.isSuccessed[0] = true;

        // Persist the win through ObscuredPrefs before the popup opens.
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool(successKey, true);

        TutorialIngameUI.Instance.SuccessPopup();
    }

    public void HintMove()
    {
        ColliderOn();

        // Only the lowest-index piece farther than 0.15 from home gets the hint; break ends the
        // search.
        for (int i = 1; i < piece.Length; i++)
        {
            var distance = Vector2.Distance(piece[i].transform.position, pieceOriginalPosition[i]);

            if (distance > 0.15f)
            {
                for (int j = 1; j < piece.Length; j++)
                {
                    if (j != i)
                    {
                        // Dim the other pieces to half alpha, restoring them after 1 s.
                        piece[j].GetComponent<SpriteRenderer>().DOFade(0.5f, 0.3f);
                        piece[j].GetComponent<SpriteRenderer>().DOFade(1.0f, 0.5f).SetDelay(1f);
                    }
                }

                // Timeline: move to the world origin and grow to 1.5 over 1 s, move home from 1.7
                // s to 2.2 s, shrink back from 2 s to 2.5 s; SnapToOriginalPos then locks the
                // piece and, for the highest index, checks success.
                piece[i].transform.DOMove(Vector2.zero, 1f);
                piece[i].transform.DOScale(1.5f, 1f);
                piece[i].transform.DOScale(1f, 0.5f).SetDelay(2f);
                piece[i].transform.DOMove(pieceOriginalPosition[i], 0.5f).SetDelay(1.7f).OnComplete(SnapToOriginalPos);
                break;
            }
        }
    }
}
