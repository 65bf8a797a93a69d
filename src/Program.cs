/*
 * Hosts the game in a Windows Forms window: the constructor builds the party and the map, loops
 * map 0's music and starts a 33 ms timer whose ticks call Frame. Key events only set flags, and
 * Frame turns them into per-key frame counts once per tick, runs map input while the map scene is
 * active, then requests a repaint. OnPaint draws the map or the battle draw list according to the
 * static scene flags, which other classes also read and set.
 */
using System;
using System.Drawing;
using System.Media;
using System.Windows.Forms;

// ゲームの開始とフレームの進行を管理するウィンドウ
class Program : Form
{
    // ウィンドウサイズ (TileSize の倍数)
    public static int WIDTH = 640;
    public static int HEIGHT = 480;

    // キーごとの押されているフレーム数 (押した最初のフレームが 1、離すと 0)
    public static int[] mDownKey = new int[256];
    static bool[] mKeyHeld = new bool[256];
    static bool[] mKeyHit = new bool[256];  // 次のフレームまでに押されたキー

    // 場面のフラグ
    public static bool MapScene = true;
    public static bool BattleScene = false;
    public static bool MapMenuScene = false;

    // 効果音と BGM
    public static Sound WindowOpenMP = new Sound("WindowOpen.wav");
    public static Sound WindowCloseMP = new Sound("WindowClose.wav");
    public static Sound WindowMoveMP = new Sound("WindowMove.wav");
    public static Sound FootstepMP = new Sound("Footstep.wav");
    public static Sound MeetEnemyMP = new Sound("MeetEnemy.wav");
    public static Sound HealMP = new Sound("Heal.wav");
    public static Sound PoisonMP = new Sound("Poison.wav");
    public static Sound BattleStartVoiceMP = new Sound("BattleStartVoice.wav");
    public static Sound BattleMP = new Sound("Battle.wav");
    public static Sound[] MapMP = { new Sound("Map0.wav"), new Sound("Map1.wav") };

    Map mMap;
    Timer mTimer = new Timer();

    [STAThread]
    static void Main()
    {
        Application.Run(new Program());
    }

    public Program()
    {
        Text = "RPG";
        ClientSize = new Size(WIDTH, HEIGHT);
        // Painting goes to an off-screen buffer first, so the full-window redraw each frame does
        // not flicker.
        DoubleBuffered = true;

        // 一行を作る (先頭の後ろに一人ずつ並ぶ)
        Chara.Charas = new CharaGenerate[]
        {
            new CharaGenerate("Alan", 5, 150, 40, 288, 224, 0),
            new CharaGenerate("Bess", 4, 120, 60, 288, 192, 1),
            new CharaGenerate("Carl", 3, 100, 30, 288, 160, 2),
        };
        mMap = new Map();
        MapMP[0].LoopPlayMP();

        // About 30 frames a second; the Windows Forms timer ticks on the UI thread, so Frame never
        // overlaps the key and paint handlers.
        mTimer.Interval = 33;
        mTimer.Tick += Frame;
        mTimer.Start();
    }

    // 1 フレーム分の処理
    public void Frame(object sender, EventArgs e)
    {
        for (int i = 0; i < mDownKey.Length; ++i)
        {
            // The hit flag lets a tap pressed and released between two ticks still count as one
            // frame: a key held over three ticks reads 1, 2, 3, and the first tick after release
            // resets it to 0.
            mDownKey[i] = (mKeyHeld[i] || mKeyHit[i]) ? mDownKey[i] + 1 : 0;
            mKeyHit[i] = false;
        }
        if (MapScene)
        {
            Map.KeyDown();
        }
        Invalidate();
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        mKeyHeld[(int)e.KeyCode] = true;
        mKeyHit[(int)e.KeyCode] = true;
    }

    protected override void OnKeyUp(KeyEventArgs e)
    {
        mKeyHeld[(int)e.KeyCode] = false;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        if (MapScene)
        {
            mMap.Paint(e.Graphics);
        }
        else if (BattleScene)
        {
            foreach (IDraw mDraw in Battle.mBattleDraw)
            {
                mDraw.draw(e.Graphics);
            }
        }
    }
}

// 描画できるもの
interface IDraw
{
    void draw(Graphics g);
}

// キーの割り当て
class KeyAction
{
    public const Keys k移動_上 = Keys.Up;
    public const Keys k移動_下 = Keys.Down;
    public const Keys k移動_左 = Keys.Left;
    public const Keys k移動_右 = Keys.Right;
    public const Keys k速度変更_コマンド決定 = Keys.ShiftKey;
    public const Keys kマップ_コマンド呼び出し = Keys.X;
    /// <summary>
    /// Several constants share one key (X, Up, Down), so those uses can only be told apart by the
    /// active scene, not by the key code.
    /// </summary>
    public const Keys k戦闘_コマンド呼び出し = Keys.X;
    public const Keys kマップコマンド_対象の決定 = Keys.Z;
    public const Keys kマップコマンド_カーソル移動_上 = Keys.Up;
    public const Keys kマップコマンド_カーソル移動_下 = Keys.Down;

    // 戦闘で狙っている敵の番号
    public static int EnemyArrayNumber = 0;
}

// 効果音と BGM (効果音は鳴らすたびに新しい SoundPlayer で鳴らす)
class Sound
{
    string mFile;
    SoundPlayer mLoop;

    public Sound(string file)
    {
        mFile = file;
    }

    public void PlayMP()
    {
        // Each call makes a fresh player and keeps no reference, so StopMP cannot stop a one-shot
        // sound.
        new SoundPlayer(mFile).Play();
    }

    public void LoopPlayMP()
    {
        mLoop = new SoundPlayer(mFile);
        mLoop.PlayLooping();
    }

    public void StopMP()
    {
        // Does nothing if LoopPlayMP was never called on this sound.
        if (mLoop != null)
        {
            mLoop.Stop();
        }
    }
}
