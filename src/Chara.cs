/*
 * Holds the party as a static array whose entry 0 leads, and gives each member its screen
 * position, step, walk frame, facing and stats. A member draws one cell of a sprite sheet laid out
 * as three walk frames across and four facing rows per character, each row Map.TileSize tall.
 */
using System.Drawing;

// 一行 (パーティ) を管理するクラス
class Chara
{
    // 一行のキャラ (0 が先頭)
    public static CharaGenerate[] Charas;
}

// キャラ一人分のデータと描画
class CharaGenerate : IDraw
{
    public int mPX, mPY;  // 画面上の位置
    public int dx = 0, dy = 0;  // 移動量
    public int CharaDirection_X = 1;  // 歩きのコマ (1 が立ち)
    public int CharaDirection_Y = 1;  // 向き (1 下, 2 左, 3 右, 4 上)
    public int CharaWalk_Idx = 0;
    public bool Walk = true;  // 一行と一緒に歩くかどうか
    public int bm_width;  // コマの幅

    public string mName;
    public int mLv, mHP, mMHP, mMP, mMMP;

    Bitmap mChara_BM;
    int mSheetIdx;  // chara.png の何人目か

    public CharaGenerate(string name, int lv, int hp, int mp, int px, int py, int sheetIdx)
    {
        mName = name;
        mLv = lv;
        mHP = mMHP = hp;
        mMP = mMMP = mp;
        mPX = px;
        mPY = py;
        mSheetIdx = sheetIdx;

        // 横に 3 コマ、縦に 4 方向ずつ並んだキャラ画像
        mChara_BM = new Bitmap("chara.png");
        bm_width = mChara_BM.Width / 3;
    }

    public void draw(Graphics g)
    {
        // The column comes from the walk frame and the row from character and facing: sheet index
        // 1 facing left (2) reads row 1*4+2-1 = 5, at y 5*TileSize.
        Rectangle src = new Rectangle(CharaDirection_X * bm_width, (mSheetIdx * 4 + CharaDirection_Y - 1) * Map.TileSize, bm_width, Map.TileSize);
        g.DrawImage(mChara_BM, new Rectangle(mPX, mPY, bm_width, Map.TileSize), src, GraphicsUnit.Pixel);
    }
}
