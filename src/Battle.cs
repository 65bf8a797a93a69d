/*
 * Draws the battle screen by painting one shared, ordered list of drawables: the background fill
 * first, the flashing target marker second, then the enemies and HP bars appended after them.
 * EnemyGenerate fills the static enemy array and spaces the enemies in one centred row.
 * BattleEvent indexes that array with KeyAction.EnemyArrayNumber, so the array must be filled and
 * the index in range while flashing is on. Each HP bar keeps its own numbers and paints a
 * translucent panel with two scaled gauges.
 */
using System.Collections.Generic;
using System.Drawing;

// 戦闘画面 (自身は背景を描く)
class Battle : IDraw
{
    // 戦闘画面の描画優先順位付きリスト (背景、狙いの印 の後に敵と HP バーが入る)
    public static List<IDraw> mBattleDraw = new List<IDraw> { new Battle(), new BattleEvent() };
    public static Enemy[] mEnemy;
    public static HPBar[] mHPBar = new HPBar[1];

    SolidBrush sbBack = new SolidBrush(Color.FromArgb(40, 30, 60));

    public void draw(Graphics g)
    {
        g.FillRectangle(sbBack, 0, 0, Program.WIDTH, Program.HEIGHT);
    }
}

// 戦闘中の演出 (狙っている敵の上に印を点滅させる)
class BattleEvent : IDraw
{
    public static bool MarkAnime_Flashing = false;
    int mFlash_Count = 0;

    public void draw(Graphics g)
    {
        ++mFlash_Count;
        // The counter advances on every paint whether or not the marker is on, so the marker shows
        // while count/8 is even: counts 1 to 7 shown, 8 to 15 hidden, 16 to 23 shown.
        if (MarkAnime_Flashing && mFlash_Count / 8 % 2 == 0)
        {
            Enemy mEnemy = Battle.mEnemy[KeyAction.EnemyArrayNumber];
            int x = mEnemy.mPX + mEnemy.mWidth / 2;
            // A downward triangle 24 pixels wide, reaching from 30 to 10 pixels above the enemy's
            // top edge and centred on its width.
            g.FillPolygon(Brushes.Yellow, new Point[] { new Point(x - 12, mEnemy.mPY - 30), new Point(x + 12, mEnemy.mPY - 30), new Point(x, mEnemy.mPY - 10) });
        }
    }
}

// 敵を作って戦闘画面に横に並べる
class EnemyGenerate
{
    public EnemyGenerate(int count)
    {
        Battle.mEnemy = new Enemy[count];
        Bitmap enemy_BM = new Bitmap("enemy.png");
        // Centres the row with 32-pixel gaps, since the row is count*(width+32)-32 wide: for a
        // 100-pixel image and three enemies, left is (640-396+32)/2 = 138, giving x 138, 270 and
        // 402 and equal 138-pixel margins.
        int left = (Program.WIDTH - (enemy_BM.Width + 32) * count + 32) / 2;
        for (int i = 0; i < count; ++i)
        {
            // All enemies share the one loaded bitmap and sit on the same row at y 260.
            Battle.mEnemy[i] = new Enemy(enemy_BM, left + (enemy_BM.Width + 32) * i, 260);
        }
    }
}

class Enemy : IDraw
{
    public int mPX, mPY, mWidth;
    Bitmap mEnemy_BM;

    public Enemy(Bitmap bm, int x, int y)
    {
        mEnemy_BM = bm;
        mPX = x;
        mPY = y;
        mWidth = bm.Width;
    }

    public void draw(Graphics g)
    {
        g.DrawImage(mEnemy_BM, mPX, mPY);
    }
}

// 戦闘中の HP と MP のゲージ
class HPBar : IDraw
{
    int mX, mY, mMHP, mHP, mMMP, mMP;
    Font f10 = new Font(FontFamily.GenericSansSerif, 10);
    SolidBrush sbWaku = new SolidBrush(Color.FromArgb(200, 10, 10, 40));

    public HPBar(int x, int y, int maxHP, int HP, int maxMP, int MP)
    {
        mX = x;
        mY = y;
        mMHP = maxHP;
        mMMP = maxMP;
        BarHPupdate(HP, MP);
    }

    /// <summary>
    /// Only stores the values; the gauges show them on the next paint.
    /// </summary>
    public void BarHPupdate(int HP, int MP)
    {
        mHP = HP;
        mMP = MP;
    }

    void Gauge(Graphics g, int y, string name, int value, int max, Brush brush)
    {
        g.DrawString(name + " " + value + "/" + max, f10, Brushes.White, mX + 10, y);
        g.FillRectangle(Brushes.DimGray, mX + 130, y + 4, 140, 10);
        // Multiplying before dividing keeps integer precision: HP 75 of 150 fills 140*75/150 = 70
        // pixels, and a value of 0 leaves only the grey track.
        g.FillRectangle(brush, mX + 130, y + 4, 140 * value / max, 10);
    }

    public void draw(Graphics g)
    {
        g.FillRectangle(sbWaku, mX, mY, 280, 60);
        Gauge(g, mY + 8, "HP", mHP, mMHP, Brushes.LimeGreen);
        Gauge(g, mY + 32, "MP", mMP, mMMP, Brushes.DeepSkyBlue);
    }
}
