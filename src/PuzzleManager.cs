/*
 * Lays out a puzzle from this object's child sprites and scatters the pieces into slots around an
 * empty middle. It snaps a piece back and locks it when it comes near its authored spot, and plays
 * a success sequence once every piece is in place. PieceSettingStart runs one synchronous chain:
 * GameObjectSetting, PieceCountSetting, PiecePositionSetting, PiecePositionMove, ShufflePiece,
 * PieceAvoidAnimation, NoMoveOnceTooSmall and finally SnapToOriginalPos. After that,
 * SnapToOriginalPos and HintMove are the public entry points, and SnapToOriginalPos leads on to
 * SuccessCheck, SuccessAnimation and UISuccessCall. All steps share the piece and
 * pieceOriginalPosition arrays, indexed by child order. Child 0 is handled apart: it is never
 * shuffled or given a collider, and it is not counted for success.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PuzzleManager : MonoBehaviour
{

    /// <summary>
    /// Set only by the first instance that is enabled, and not cleared here; through it other
    /// scripts can reach the public methods SnapToOriginalPos and HintMove.
    /// </summary>
    public static PuzzleManager Instance;
    /// <summary>
    /// Runs on every enable, so re-enabling clears itsSucessed and rereads loadGameIndex;
    /// GameDataManager.Instance must already exist at that point.
    /// </summary>
    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        myIndex = GameDataManager.Instance.loadGameIndex;

        itsSucessed = false;
    }

    /// <summary>
    /// Target camera color for the current puzzle, read from colorPuzzleBG by PieceSettingStart and
    /// reused by SuccessAnimation to fade the camera back after its white flash.
    /// </summary>
    public Color bgColor;
    /// <summary>
    /// Children of this transform in hierarchy order; child 0 ends up at the origin and stays out
    /// of shuffling, collider setup, hints and the success count.
    /// </summary>
    public GameObject[] piece;
    /// <summary>
    /// World positions of the pieces captured before they are scattered, matched to piece by index;
    /// SnapToOriginalPos, SuccessCheck and HintMove all measure against these.
    /// </summary>
    private Vector3[] pieceOriginalPosition;
    private Vector3[] pieceRandomPosition;
    public int myIndex;
    /// <summary>
    /// Scatter slots: entry 0 is the origin, for child 0, and the rest come from
    /// PiecePositionSetting; entries are only ever appended here.
    /// </summary>
    List<Vector3> transList = new List<Vector3>();

    /// <summary>
    /// Once true, SnapToOriginalPos returns at once, so nothing snaps and success cannot fire
    /// again.
    /// </summary>
    public bool itsSucessed;


    /// <summary>
    /// Fade-in only, with no layout or colliders: every child is made transparent and each one
    /// except child 0 fades to full over 0.3 s, delayed by i/Length seconds (with 10 children,
    /// child 5 starts at 0.5 s). Child 0 stays at alpha 0.
    /// </summary>
    public void PieceAnimationForGallery()
    {
        // Each pass allocates a fresh array; only the last one, of length childCount, remains, and
        // the loop below fills its slots.
        for (int i = 0; i <= transform.childCount; i++)
        {
            piece = new GameObject[i];
        }

        for (int i = 0; i < piece.Length; i++)
        {
            piece[i] = transform.GetChild(i).gameObject;
            Color color = piece[i].GetComponent<SpriteRenderer>().color;
            color.a = 0f;
            piece[i].GetComponent<SpriteRenderer>().color = color;
            float delayTime = ((float)i / (float)piece.Length) * 1f;

            if (i == 0)
            {
                continue;
            }
            piece[i].GetComponent<SpriteRenderer>().DOFade(1, 0.3f).SetDelay(delayTime);
        }
    }

    /// <summary>
    /// The whole layout chain, down to the first SnapToOriginalPos, finishes inside
    /// GameObjectSetting, before the camera color is set below.
    /// </summary>
    public void PieceSettingStart() //On CLick index = Set Puzzle 
    {
        // As in PieceAnimationForGallery, only the last allocation survives, so all three arrays
        // end with length childCount.
        for (int i = 0; i <= transform.childCount; i++)
        {
            piece = new GameObject[i];
            pieceOriginalPosition = new Vector3[i];
            pieceRandomPosition = new Vector3[i];

        }

        GameObjectSetting();
        // The camera starts white and tweens to the puzzle color over 2 s after 0.3 s;
        // loadGameIndex must be a valid index into colorPuzzleBG.
        Camera.main.backgroundColor = new Color(1, 1, 1);
        bgColor = GameDataManager.Instance.colorPuzzleBG[GameDataManager.Instance.loadGameIndex];
        Camera.main.DOColor(bgColor, 2f).SetDelay(0.3f);

    }
    /// <summary>
    /// Records every child and its authored position. It then gives each piece except child 0 a
    /// touch area and draws it above placed pieces before the grid layout starts.
    /// </summary>
    void GameObjectSetting()
    {

        for (int i = 0; i < piece.Length; i++)
        {
            piece[i] = transform.GetChild(i).gameObject;
            pieceOriginalPosition[i] = piece[i].transform.position;

            if (i > 0)
            {
                // An existing PolygonCollider2D or BoxCollider2D is kept as authored; only pieces
                // with neither get a new box, which is then enlarged.
                if (piece[i].GetComponent<PolygonCollider2D>() == null && piece[i].GetComponent<BoxCollider2D>() == null)
                {
                    piece[i].AddComponent<BoxCollider2D>();

                    if (piece[i].GetComponent<BoxCollider2D>() != null)
                    {
                        float SizeX;
                        float SizeY;

                        // Smaller sizes get the larger factor, so thin or short pieces stay easy
                        // to hit: a box of 0.4 by 1.0 becomes 0.54 by 1.3 (0.4×1.35, 1.0×1.3).
                        if (piece[i].GetComponent<BoxCollider2D>().size.x <= 0.5f)
                        {
                            SizeX = piece[i].GetComponent<BoxCollider2D>().size.x * 1.35f;
                        }
                        else
                        {
                            SizeX = piece[i].GetComponent<BoxCollider2D>().size.x * 1.2f;
                        }

                        if (piece[i].GetComponent<BoxCollider2D>().size.y <= 0.8f)
                        {
                            SizeY = piece[i].GetComponent<BoxCollider2D>().size.y * 1.65f;
                        }
                        else
                        {
                            SizeY = piece[i].GetComponent<BoxCollider2D>().size.y * 1.3f;
                        }
                        // The box is shifted down by a tenth of its new height; for the 1.3-high
                        // example the offset becomes (0, −0.13).
                        float lowerThanNormalY = SizeY * 0.1f;

                        piece[i].GetComponent<BoxCollider2D>().offset = new Vector2(0, -lowerThanNormalY);
                        piece[i].GetComponent<BoxCollider2D>().size = new Vector2(SizeX, SizeY);

                    }
                }

                // Order 2 draws loose pieces above placed ones, which RemoveComponent and
                // SnapToOriginalPos drop to order 1.
                piece[i].GetComponent<SpriteRenderer>().sortingOrder = 2;

            }

        }
        PieceCountSetting();
    }




    /// <summary>
    /// Picks a grid from the piece count, child 0 included. PiecePositionSetting takes the first
    /// value as its column count and the second as its row count. After the middle is cut out, the
    /// grids give 13, 25, 31, 45, 72 and 105 transList entries (origin included) for up to 10, 20,
    /// 30, 42, 65 and 104 pieces, so every piece has a slot.
    /// </summary>
    void PieceCountSetting() //col, row를 통해 적절한 퍼즐 피스수 생성
    {
        int row = 0, col = 0;

        if (piece.Length <= 10)
        {
            row = 4;
            col = 4;
        }
        if (piece.Length > 10 && piece.Length <= 20)
        {
            row = 5;
            col = 6;
        }
        if (piece.Length > 20 && piece.Length <= 30)
        {
            row = 6;
            col = 7;
        }
        if (piece.Length > 30 && piece.Length <= 42)
        {
            row = 6;
            col = 10;
        }
        if (piece.Length > 42 && piece.Length <= 65)
        {
            row = 7;
            col = 13;
        }
        if (piece.Length > 65 && piece.Length <= 104)
        {
            row = 9;
            col = 16;
        }
        if (piece.Length > 104)
        {
            Debug.Log("Too many Piece Over 65 ");
        }

        PiecePositionSetting(row, col);

    }

    /// <summary>
    /// Lays a grid of x columns by y rows over a 5-wide, 9-high area centred on the origin. It
    /// leaves out a central block so the middle stays free, and appends the remaining slots row by
    /// row, at z 1, after the origin entry.
    /// </summary>
    void PiecePositionSetting(int x, int y)
    {
        int col = x;
        int row = y;


        Vector3 WordPos = Vector3.zero;
        transList.Add(WordPos);


        for (int j = 1; j <= row; j++)
        {
            // Rows are spaced evenly inside −4.5..4.5 without reaching the ends: with 4 rows, j=1
            // gives 1/5×9−4.5 = −2.7 and j=4 gives 2.7.
            float sizeY = ((float)j / ((float)row + 1)) * 9 - 4.5f;

            for (int k = 1; k <= col; k++)
            {
                // Each check fits one grid from PieceCountSetting, told apart by its row count,
                // and drops a middle block of cells; for the 4×4 grid, rows 2–3 × columns 2–3 go,
                // leaving a ring of 12 slots.
                if (row == 4 && 1 < j && j < 4)
                {
                    if (k == 2 || k == 3)
                        continue;

                }
                if (row == 6 && 2 < j && j < 5)
                {
                    if (k == 2 || k == 3 || k == 4)
                        continue;

                }
                if (row == 7 && 2 < j && j < 6)
                {
                    if (k == 2 || k == 3 || k == 4 || k == 5)
                        continue;

                }
                if (row == 10 && 3 < j && j < 8)
                {
                    if (k == 2 || k == 3 || k == 4 || k == 5)
                        continue;

                }
                if (row == 13 && 3 < j && j < 8)
                {
                    if (k == 2 || k == 3 || k == 4 || k == 5 || k == 6)
                        continue;

                }
                if (row == 16 && 4 < j && j < 13)
                {
                    if (k == 3 || k == 4 || k == 5 || k == 6 || k == 7)
                        continue;

                }


                // Columns spread the same way across −2.5..2.5: with 4 columns, k=1 gives −1.5 and
                // k=4 gives 1.5.
                float sizeX = ((float)k / ((float)col + 1)) * 5 - 2.5f;

                WordPos = new Vector3(sizeX, sizeY, 1);

                transList.Add(WordPos);



            }
        }

        PiecePositionMove();

    }

    /// <summary>
    /// Piece i goes to slot i, which puts child 0 at the origin and the others in order around the
    /// ring; transList must hold at least piece.Length entries.
    /// </summary>
    void PiecePositionMove()
    {
        for (int i = 0; i < piece.Length; i++)
        {
            piece[i].transform.position = transList[i];
        }
        ShufflePiece();

    }

    /// <summary>
    /// For each piece from index 1, picks a random later slot and swaps: the piece moves there, and
    /// any other piece standing exactly there takes the old position. Exact Vector3 equality works
    /// because all positions come from the same transList entries. A slot past the last piece can
    /// also be drawn; then no swap happens and the old slot stays empty.
    /// </summary>
    void ShufflePiece()
    {

        for (int i = 1; i < piece.Length; i++)
        {
            // Unity's integer Random.Range leaves out its upper bound, so the slot is drawn from
            // i+1 to Count−2; with 13 entries, piece 1 draws from 2 to 11.
            int rand = Random.Range(i + 1, transList.Count - 1);

            if (piece[i] == null)
                continue;

            Vector3 pos = piece[i].transform.position;

            piece[i].transform.position = transList[rand];


            // Starts at 1, so child 0 is never displaced by a swap.
            for (int j = 1; j < piece.Length; j++)
            {
                if (i == j)
                    continue;

                if (piece[j].transform.position == piece[i].transform.position)
                {
                    piece[j].transform.position = pos;
                }

            }
        }
        PieceAvoidAnimation();
    }

    /// <summary>
    /// Child 0 is set to z 1 and fades in over 1 s. The others fade over 0.5 s, each delayed by
    /// i/Length seconds: with 20 pieces, piece 10 starts at 0.5 s and the last starts just under 1
    /// s.
    /// </summary>
    void PieceAvoidAnimation()
    {
        Vector3 pos = piece[0].transform.position;
        pos.z = 1;
        piece[0].transform.position = pos;

        float delayTime = (1f / (float)piece.Length) * 1f;
        Color color = piece[0].GetComponent<SpriteRenderer>().color;
        color.a = 0f;
        piece[0].GetComponent<SpriteRenderer>().color = color;
        piece[0].GetComponent<SpriteRenderer>().DOFade(1, 1f);
        for (int i = 1; i < piece.Length; i++)
        {
            color = piece[i].GetComponent<SpriteRenderer>().color;
            color.a = 0f;
            piece[i].GetComponent<SpriteRenderer>().color = color;
            float optionalDelay = delayTime * i;
            piece[i].GetComponent<SpriteRenderer>().DOFade(1, 0.5f).SetDelay(optionalDelay);
        }

        NoMoveOnceTooSmall();
    }

    /// <summary>
    /// For listed puzzles, chosen by loadGameIndex, puts the given child indices at their targets
    /// and locks them before play. It then runs SnapToOriginalPos once, so a shuffled piece that
    /// landed within 0.3 of its own target is settled as well. Every listed index must be below
    /// that puzzle's piece count.
    /// </summary>
    void NoMoveOnceTooSmall()
    {
        if (GameDataManager.Instance.loadGameIndex == 2)
        {
            RemoveComponent(2);

        }
        if (GameDataManager.Instance.loadGameIndex == 5)
        {
            RemoveComponent(4);
            RemoveComponent(2);
        }
        if (GameDataManager.Instance.loadGameIndex == 6)
        {
            RemoveComponent(4);
            RemoveComponent(5);
            RemoveComponent(7);
            RemoveComponent(24);
            RemoveComponent(25);
        }
        if (GameDataManager.Instance.loadGameIndex == 8)
        {
            RemoveComponent(20);
            RemoveComponent(21);
            RemoveComponent(22);
            RemoveComponent(29);
        }
        if (GameDataManager.Instance.loadGameIndex == 9)
        {
            RemoveComponent(2);
            RemoveComponent(34);
            RemoveComponent(36);
            RemoveComponent(39);
        }
        if (GameDataManager.Instance.loadGameIndex == 10)
        {
            RemoveComponent(10);
            RemoveComponent(33);
        }
        if (GameDataManager.Instance.loadGameIndex == 11)
        {
            RemoveComponent(28);
        }
        if (GameDataManager.Instance.loadGameIndex == 12)
        {
            RemoveComponent(31);
            RemoveComponent(33);
        }
        if (GameDataManager.Instance.loadGameIndex == 13)
        {
            RemoveComponent(40);
            RemoveComponent(41);
            RemoveComponent(47);
        }
        if (GameDataManager.Instance.loadGameIndex == 14)
        {
            RemoveComponent(20);
            RemoveComponent(21);
            RemoveComponent(22);
            RemoveComponent(44);
            RemoveComponent(54);
        }
        if (GameDataManager.Instance.loadGameIndex == 15)
        {
            RemoveComponent(1);
            RemoveComponent(8);
            RemoveComponent(38);
            RemoveComponent(39);
        }
        if (GameDataManager.Instance.loadGameIndex == 16)
        {
            RemoveComponent(1);
            RemoveComponent(37);
        }
        if (GameDataManager.Instance.loadGameIndex == 17)
        {
            RemoveComponent(26);
        }
        if (GameDataManager.Instance.loadGameIndex == 18)
        {
            RemoveComponent(40);
            RemoveComponent(37);
        }
        if (GameDataManager.Instance.loadGameIndex == 19)
        {
            RemoveComponent(13);
            RemoveComponent(28);
        }
        if (GameDataManager.Instance.loadGameIndex == 20)
        {
            RemoveComponent(11);
            RemoveComponent(12);
            RemoveComponent(13);
            RemoveComponent(37);
            RemoveComponent(38);
            RemoveComponent(39);
            RemoveComponent(40);
            RemoveComponent(42);
        }
        if (GameDataManager.Instance.loadGameIndex == 21)
        {
            RemoveComponent(16);
            RemoveComponent(24);
            RemoveComponent(25);
            RemoveComponent(46);
            RemoveComponent(50);
        }
        if (GameDataManager.Instance.loadGameIndex == 22)
        {
            RemoveComponent(45);
            RemoveComponent(48);
            RemoveComponent(49);
            RemoveComponent(52);
            RemoveComponent(54);
        }
        if (GameDataManager.Instance.loadGameIndex == 23)
        {
            RemoveComponent(1);
            RemoveComponent(2);
            RemoveComponent(4);
            RemoveComponent(22);
            RemoveComponent(27);
            RemoveComponent(48);
            RemoveComponent(53);
        }
        if (GameDataManager.Instance.loadGameIndex == 24)
        {
            RemoveComponent(2);
            RemoveComponent(7);
            RemoveComponent(18);
            RemoveComponent(19);
            RemoveComponent(23);
            RemoveComponent(42);
            RemoveComponent(44);
        }
        if (GameDataManager.Instance.loadGameIndex == 25)
        {
            RemoveComponent(11);
            RemoveComponent(12);
            RemoveComponent(21);
            RemoveComponent(38);
            RemoveComponent(46);

        }
        if (GameDataManager.Instance.loadGameIndex == 26)
        {
            RemoveComponent(3);
            RemoveComponent(6);
            RemoveComponent(22);
            RemoveComponent(47);
            RemoveComponent(51);
            RemoveComponent(62);

        }
        if (GameDataManager.Instance.loadGameIndex == 27)
        {
            RemoveComponent(3);
            RemoveComponent(23);
            RemoveComponent(26);
            RemoveComponent(28);
            RemoveComponent(35);
            RemoveComponent(36);
            RemoveComponent(39);
            RemoveComponent(43);
        }
        if (GameDataManager.Instance.loadGameIndex == 28)
        {
            RemoveComponent(1);
            RemoveComponent(2);
            RemoveComponent(29);
            RemoveComponent(37);
            RemoveComponent(38);
            RemoveComponent(39);
        }
        if (GameDataManager.Instance.loadGameIndex == 29)
        {
            RemoveComponent(1);
            RemoveComponent(3);
            RemoveComponent(5);
            RemoveComponent(8);
            RemoveComponent(9);
            RemoveComponent(19);
            RemoveComponent(45);
            RemoveComponent(47);
            RemoveComponent(48);
            RemoveComponent(49);
            RemoveComponent(50);
            RemoveComponent(53);
            RemoveComponent(55);
            RemoveComponent(58);
            RemoveComponent(59);
        }
        if (GameDataManager.Instance.loadGameIndex == 30)
        {
            RemoveComponent(17);
            RemoveComponent(18);
            RemoveComponent(19);
            RemoveComponent(29);
            RemoveComponent(33);
            RemoveComponent(34);
            RemoveComponent(35);
            RemoveComponent(36);
            RemoveComponent(40);
        }
        if (GameDataManager.Instance.loadGameIndex == 31)
        {
            RemoveComponent(5);
            RemoveComponent(8);
            RemoveComponent(11);
            RemoveComponent(13);
            RemoveComponent(14);
            RemoveComponent(18);
            RemoveComponent(46);
            RemoveComponent(50);
            RemoveComponent(51);
            RemoveComponent(52);
            RemoveComponent(53);
        }
        if (GameDataManager.Instance.loadGameIndex == 32)
        {
            RemoveComponent(1);
            RemoveComponent(4);
            RemoveComponent(15);
            RemoveComponent(16);
            RemoveComponent(17);
            RemoveComponent(26);
            RemoveComponent(35);
            RemoveComponent(38);
            RemoveComponent(39);
            RemoveComponent(49);
            RemoveComponent(50);
            RemoveComponent(51);
        }
        if (GameDataManager.Instance.loadGameIndex == 33)
        {
            RemoveComponent(1);
            RemoveComponent(2);
            RemoveComponent(3);
            RemoveComponent(4);
            RemoveComponent(5);
            RemoveComponent(6);
        }
        if (GameDataManager.Instance.loadGameIndex == 34)
        {
            RemoveComponent(5);
            RemoveComponent(23);
            RemoveComponent(24);
            RemoveComponent(31);
            RemoveComponent(51);
            RemoveComponent(52);
            RemoveComponent(53);
        }
        if (GameDataManager.Instance.loadGameIndex == 35)
        {
            RemoveComponent(5);
            RemoveComponent(6);
            RemoveComponent(8);
            RemoveComponent(10);
            RemoveComponent(12);
            RemoveComponent(14);
            RemoveComponent(19);
            RemoveComponent(40);
            RemoveComponent(42);
            RemoveComponent(53);
            RemoveComponent(55);
            RemoveComponent(56);
        }
        if (GameDataManager.Instance.loadGameIndex == 36)
        {
            RemoveComponent(1);
            RemoveComponent(2);
            RemoveComponent(3);
            RemoveComponent(16);
            RemoveComponent(50);
            RemoveComponent(55);
            RemoveComponent(59);
            RemoveComponent(62);
        }
        if (GameDataManager.Instance.loadGameIndex == 37)
        {
            RemoveComponent(1);
            RemoveComponent(2);
            RemoveComponent(5);
            RemoveComponent(9);
            RemoveComponent(17);
            RemoveComponent(18);
            RemoveComponent(19);
            RemoveComponent(20);
            RemoveComponent(21);
            RemoveComponent(22);
            RemoveComponent(23);
            RemoveComponent(24);
            RemoveComponent(25);
        }
        if (GameDataManager.Instance.loadGameIndex == 38)
        {
            RemoveComponent(6);
            RemoveComponent(7);
            RemoveComponent(14);
            RemoveComponent(45);
            RemoveComponent(46);
            RemoveComponent(49);
        }
        if (GameDataManager.Instance.loadGameIndex == 39)
        {
            RemoveComponent(1);
            RemoveComponent(2);
            RemoveComponent(17);
            RemoveComponent(20);
            RemoveComponent(21);
            RemoveComponent(22);
            RemoveComponent(23);
            RemoveComponent(34);
            RemoveComponent(36);
            RemoveComponent(37);
            RemoveComponent(38);
            RemoveComponent(40);
            RemoveComponent(41);
            RemoveComponent(63);
            RemoveComponent(64);
            RemoveComponent(65);
            RemoveComponent(97);
        }
        if (GameDataManager.Instance.loadGameIndex == 40)
        {
            RemoveComponent(5);
            RemoveComponent(12);
            RemoveComponent(13);
            RemoveComponent(15);
            RemoveComponent(18);
            RemoveComponent(36);
            RemoveComponent(49);
            RemoveComponent(54);
            RemoveComponent(55);
            RemoveComponent(56);
            RemoveComponent(58);
            RemoveComponent(66);
            RemoveComponent(68);
            RemoveComponent(71);
            RemoveComponent(74);
            RemoveComponent(77);
            RemoveComponent(78);
            RemoveComponent(79);
            RemoveComponent(80);
            RemoveComponent(81);
            RemoveComponent(82);
            RemoveComponent(83);
            RemoveComponent(84);
            RemoveComponent(85);
            RemoveComponent(86);
            RemoveComponent(87);
            RemoveComponent(88);
            RemoveComponent(96);
            RemoveComponent(97);
            RemoveComponent(100);
            RemoveComponent(101);
        }
        if (GameDataManager.Instance.loadGameIndex == 41)
        {
            RemoveComponent(3);
            RemoveComponent(4);
            RemoveComponent(5);
            RemoveComponent(6);
            RemoveComponent(7);
            RemoveComponent(33);
        }
        if (GameDataManager.Instance.loadGameIndex == 42)
        {
            RemoveComponent(4);
            RemoveComponent(25);
            RemoveComponent(36);
            RemoveComponent(49);
        }
        if (GameDataManager.Instance.loadGameIndex == 43)
        {
            RemoveComponent(1);
        }


        SnapToOriginalPos();
    }

    /// <summary>
    /// Moves one piece straight to its authored position, turns off whichever collider it has and
    /// drops it to order 1. This is the same state SnapToOriginalPos leaves a placed piece in, but
    /// with no sound or pop, and SuccessCheck will count the piece as placed.
    /// </summary>
    void RemoveComponent(int _num) //Too SmallThing -> Instantiate 
    {
        int rth = _num;
        piece[rth].transform.position = pieceOriginalPosition[rth];

        if (piece[rth].GetComponent<PolygonCollider2D>() != null)
        {
            piece[rth].GetComponent<PolygonCollider2D>().enabled = false;
        }
        if (piece[rth].GetComponent<BoxCollider2D>() != null)
        {
            piece[rth].GetComponent<BoxCollider2D>().enabled = false;
        }


        piece[rth].GetComponent<SpriteRenderer>().sortingOrder = 1;

    }

    /// <summary>
    /// Checks every piece from index 1 against its target by 2D distance, with z ignored. Pieces
    /// within 0.3 units are tweened onto the target over 0.1 s and locked; pieces farther away are
    /// left alone.
    /// </summary>
    public void SnapToOriginalPos()
    {
        if (itsSucessed == true)
            return;

        for (int i = 1; i < piece.Length; i++)
        {
            float distance = Vector2.Distance(piece[i].transform.position, pieceOriginalPosition[i]);

            if (distance < 0.3f)
            {
                // Only the last index chains SuccessCheck after its move, so a success check runs
                // only on calls in which that last piece is within range; by then the other 0.1 s
                // moves started in this call have had the same time to run.
                if (i < piece.Length - 1)
                {
                    piece[i].transform.DOMove(pieceOriginalPosition[i], 0.1f);
                }
                else
                {
                    piece[i].transform.DOMove(pieceOriginalPosition[i], 0.1f).OnComplete(() => SuccessCheck());
                }

                // An enabled collider marks a piece not yet settled, so the click sound, the
                // fading 1.4× clone and the 0.75→1 pop play once per piece. Pieces preset by
                // RemoveComponent already have colliders off and skip this.
                if ((piece[i].GetComponent<PolygonCollider2D>() != null && piece[i].GetComponent<PolygonCollider2D>().enabled == true) ||
                    (piece[i].GetComponent<BoxCollider2D>() != null && piece[i].GetComponent<BoxCollider2D>().enabled == true))
                {
                    SoundManager.Instance.PlayEffect("click");
                    GameObject clonePiece = Instantiate(piece[i], piece[i].transform.position, Quaternion.identity) as GameObject;
                    clonePiece.transform.DOScale(1.4f, 0.5f);
                    clonePiece.GetComponent<SpriteRenderer>().DOFade(0.8f, 0.0f);
                    clonePiece.GetComponent<SpriteRenderer>().DOFade(0f, 0.5f);
                    piece[i].transform.DOScale(0.75f, 0.0f);
                    piece[i].transform.DOScale(1,0.25f).SetEase(Ease.OutBack).SetDelay(0.05f);
                }


                // Turning colliders off and lowering the order to 1 records the piece as placed;
                // later calls still tween it, but skip the effect above.
                if (piece[i].GetComponent<PolygonCollider2D>() != null)
                {
                    piece[i].GetComponent<PolygonCollider2D>().enabled = false;
                }
                if (piece[i].GetComponent<BoxCollider2D>() != null)
                {
                    piece[i].GetComponent<BoxCollider2D>().enabled = false;
                }

                piece[i].GetComponent<SpriteRenderer>().sortingOrder = 1;
            }

        }
    }


    /// <summary>
    /// Counts pieces from index 1 within 0.05 of their targets, a much tighter bound than the 0.3
    /// snap radius, so the snap tweens must have finished. Success needs all Length−1 of them, e.g.
    /// 12 for 13 children. itsSucessed is set before the animation, so further SnapToOriginalPos
    /// calls return early.
    /// </summary>
    void SuccessCheck()
    {
        float num = 0;

        for (int i = 1; i < piece.Length; i++)
        {
            float distance = Vector2.Distance(piece[i].transform.position, pieceOriginalPosition[i]);
            if (distance < 0.05)
            {
                num++;
                if (num == piece.Length - 1)
                {
                    itsSucessed = true;
                    SuccessAnimation();
                }
            }
        }
    }

    /// <summary>
    /// Flashes the camera white, then fades it back to bgColor over 5.5 s after 0.2 s. Child 0 is
    /// hidden at once, and the other pieces fade in again from transparent over 5 s, delayed by
    /// i/Length seconds each.
    /// </summary>
    void SuccessAnimation()
    {
        SoundManager.Instance.PlayEffect("ui_puzzle_success");
        Color color = new Color(1, 1, 1);
        Camera.main.DOColor(color, 0);
        Camera.main.DOColor(bgColor, 5.5f).SetDelay(0.2f);
        piece[0].GetComponent<SpriteRenderer>().DOFade(0, 0);
        for (int i = 1; i < piece.Length; i++)
        {
            float delayTime = (1f / (float)piece.Length) * 1f;
            float optionalDelay = delayTime * i;
            piece[i].GetComponent<SpriteRenderer>().DOFade(0, 0);
            piece[i].GetComponent<SpriteRenderer>().DOFade(1, 5f).SetDelay(optionalDelay);
        }

        // Invoke finds the method by its name string, so renaming UISuccessCall means changing
        // this string too; the popup opens 2.5 s in, while the fades are still running.
        Invoke("UISuccessCall", 2.5f);
    }

    void UISuccessCall()
    {
        InGameUIManager.Instance.SuccesPopupOpen();
    }
    /// <summary>
    /// Shows where the first piece in child order from index 1 that is more than 0.15 from its
    /// target belongs. The other pieces dim to half alpha over 0.3 s and return to full after 1 s.
    /// Meanwhile that piece travels to the world origin while growing to 1.5×, then from 1.7 s
    /// moves to its target in 0.5 s and shrinks back to 1× from 2 s. Nothing happens when every
    /// piece is within 0.15.
    /// </summary>
    public void HintMove()
    {
        for (int i = 1; i < piece.Length; i++)
        {
            float distance = Vector2.Distance(piece[i].transform.position, pieceOriginalPosition[i]);

            if (distance > 0.15f)
            {
                for (int j = 1; j < piece.Length; j++)
                {
                    if (j != i)
                    {
                        piece[j].GetComponent<SpriteRenderer>().DOFade(0.5f, 0.3f);
                        piece[j].GetComponent<SpriteRenderer>().DOFade(1, 0.5f).SetDelay(1f);
                    }
                }

                piece[i].transform.DOMove(Vector2.zero, 1);
                piece[i].transform.DOScale(1.5f, 1);
                piece[i].transform.DOScale(1, 0.5f).SetDelay(2f);
                // The move ends exactly on the target, so the chained SnapToOriginalPos finds
                // distance 0 and locks the piece, and may go on to check for success.
                piece[i].transform.DOMove(pieceOriginalPosition[i], 0.5f).SetDelay(1.7f).OnComplete(() => SnapToOriginalPos());


                // Stops after the first piece found, so each call gives a hint for a single piece.
                break;
            }
        }
    }
}
