/*
 * Drives the real game window with xUnit: TestGame replays key presses by calling the form's key
 * handlers and Frame directly, and renders OnPaint into an off-screen bitmap for pixel checks.
 * Because the map, scroll, speed, random source and scene flags are static, the test-class
 * constructor resets them before building a fresh window, and Dispose stops the looping music and
 * disposes the window. Each test then walks the party with timed key holds and checks positions,
 * scroll offsets, scene flags, stats or pixel colours.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

// キー入力と描画をテストから呼べるゲームの窓
class TestGame : Program
{
    // key を frames フレームの間押して離す
    public void Hold(Keys key, int frames)
    {
        // Key-down sets both the held and hit flags, so the key reads 1 on the first Frame and
        // counts up; the Frame after key-up drops it back to 0, so the next Hold starts as a fresh
        // press. With frames 0 the key still registers for that one final Frame.
        OnKeyDown(new KeyEventArgs(key));
        for (int i = 0; i < frames; ++i)
        {
            Frame(null, EventArgs.Empty);
        }
        OnKeyUp(new KeyEventArgs(key));
        Frame(null, EventArgs.Empty);
    }

    public Bitmap Shot()
    {
        // The caller owns the returned bitmap; the Graphics is disposed once the paint has run.
        Bitmap bm = new Bitmap(WIDTH, HEIGHT);
        using (Graphics g = Graphics.FromImage(bm))
        {
            OnPaint(new PaintEventArgs(g, ClientRectangle));
        }
        return bm;
    }
}

public class GameTests : IDisposable
{
    TestGame mGame;

    public GameTests()
    {
        // xUnit builds a new instance per test, so this reset runs before every test, and the
        // seeded Random makes encounters repeat the same way each run.
        Map.MapIdx = 0;
        MapImage.Map_x = MapImage.Map_y = MapImage.Map_xF = MapImage.Map_yF = 0;
        MapEvent.CharaSpeed = 4;
        Map.r = new Random(1);
        Program.MapScene = true;
        Program.BattleScene = false;
        Program.MapMenuScene = false;
        mGame = new TestGame();
    }

    public void Dispose()
    {
        // Stops every loop a test could have started; stopping a sound that never looped does
        // nothing.
        Program.MapMP[0].StopMP();
        Program.MapMP[1].StopMP();
        Program.BattleMP.StopMP();
        mGame.Dispose();
        System.Threading.Thread.Sleep(200);  // 鳴りかけの効果音を終わらせる (鳴っている間に Mono が終わると落ちる)
    }

    // マップ 0 の出口 (上端) まで歩く
    void GoUpToMap1()
    {
        mGame.Hold(Keys.Left, 40);
        mGame.Hold(Keys.Up, 49);
    }

    [Fact]
    public void StartShowsMap0WithPartyAndBarsAndAnswersKeys()
    {
        Assert.Equal(new Size(Program.WIDTH, Program.HEIGHT), mGame.ClientSize);
        Assert.Equal(0, Map.MapIdx);
        Bitmap shot = mGame.Shot();
        Assert.Equal(Color.FromArgb(200, 40, 40), shot.GetPixel(300, 240));  // 先頭のキャラ
        Color bar = shot.GetPixel(150, 30);
        Assert.True(bar.G > bar.R + 50);  // 先頭の HP バー (緑)
        mGame.Hold(Keys.Down, 4);
        // The leader starts at y 224, so this expects 16 pixels from four frames at speed 4.
        Assert.Equal(240, Chara.Charas[0].mPY);
    }

    [Fact]
    public void PartyWalksTrailsScrollsAndStopsAtWalls()
    {
        CharaGenerate leader = Chara.Charas[0];
        mGame.Hold(Keys.Down, 100);
        Assert.True(MapImage.Map_y > 0);
        mGame.Hold(Keys.Up, 100);
        Assert.Equal(0, MapImage.Map_y);
        Assert.Equal(128, leader.mPY);  // 木の手前で止まる

        mGame.Hold(Keys.Left, 10);
        Assert.Equal(248, leader.mPX);
        Assert.Equal(2, leader.CharaDirection_Y);
        Assert.True(Chara.Charas[1].mPX < 288);  // 後ろのキャラがついてくる
        mGame.Hold(Keys.Left, 100);
        Assert.Equal(32, leader.mPX);  // 左の壁で止まる
    }

    [Fact]
    public void ExitUpTakesPartyToMap1()
    {
        GoUpToMap1();
        Assert.Equal(1, Map.MapIdx);
        // Arriving from map 0's top exit leaves map 1 scrolled to its bottom: map height in tiles
        // minus the screen height in tiles.
        Assert.Equal(MapResource.Map_HEIGHT[1] - Program.HEIGHT / Map.TileSize, MapImage.Map_y);
        Assert.Equal(128, Chara.Charas[0].mPX);
        Assert.Equal(416, Chara.Charas[0].mPY);
    }

    [Fact]
    public void ExitBackTakesPartyToMap0()
    {
        GoUpToMap1();
        mGame.Hold(Keys.Up, 8);
        mGame.Hold(Keys.Right, 64);
        mGame.Hold(Keys.Down, 8);
        Assert.Equal(0, Map.MapIdx);
        Assert.Equal(0, MapImage.Map_y);
        Assert.Equal(384, Chara.Charas[0].mPX);
        Assert.Equal(64, Chara.Charas[0].mPY);
    }

    [Fact]
    public void WholePartyArrivesTogetherAndWalksOn()
    {
        mGame.Hold(Keys.Down, 33);  // 縦のずれ (-8) を残して止まる
        mGame.Hold(Keys.Left, 40);
        mGame.Hold(Keys.Up, 82);
        Assert.Equal(1, Map.MapIdx);
        Assert.Equal(0, MapImage.Map_yF);
        foreach (CharaGenerate c in Chara.Charas)
        {
            Assert.Equal(128, c.mPX);
            Assert.Equal(416, c.mPY);
        }
        mGame.Hold(Keys.Up, 20);
        // The last member has moved off the arrival point, so the party walks on together after
        // arriving.
        Assert.True(Chara.Charas[2].mPY < 416);
        mGame.Shot();
    }

    [Fact]
    public void ScrollSnapsWhenSpeedChangesMidScroll()
    {
        mGame.Hold(Keys.Right, 58);
        Assert.Equal(-12, MapImage.Map_xF);
        mGame.Hold(Keys.ShiftKey, 1);
        // One Shift frame doubles the speed from 4 to 8 while a horizontal scroll offset of -12 is
        // still pending.
        Assert.Equal(8, MapEvent.CharaSpeed);
        mGame.Hold(Keys.Right, 10);
        Assert.Equal(2, MapImage.Map_x);
        Assert.InRange(MapImage.Map_xF, -31, 31);
        // A non-black bottom-right pixel checks that the map still covers the window after the
        // speed change.
        Assert.NotEqual(Color.FromArgb(0, 0, 0), mGame.Shot().GetPixel(Program.WIDTH - 1, Program.HEIGHT - 1));
    }

    [Fact]
    public void MapIsDrawnWhereItScrolledWhileTheOtherAxisIsOffset()
    {
        mGame.Hold(Keys.Right, 57);  // 横のずれを残して止まる
        mGame.Hold(Keys.Down, 60);
        mGame.Shot();
        Assert.Equal(3, MapImage.Map_y);
        Assert.Equal(MapImage.Map_y, MapImage._Map_y);
    }

    [Fact]
    public void BlockedStepThatEndsAScrollPutsTheMapBack()
    {
        mGame.Hold(Keys.Right, 63);
        mGame.Hold(Keys.Left, 94);  // 横のずれ (28) を残して止まる
        mGame.Hold(Keys.Up, 49);    // マップ 1 では下の壁に接して着く
        mGame.Hold(Keys.Left, 1);   // ずれが 1 タイル分になるが、壁で止まる
        Assert.Equal(1, MapImage.Map_x);
        Assert.Equal(28, MapImage.Map_xF);
    }

    [Fact]
    public void OnlyTheLeaderScrollsTheMap()
    {
        MapEvent.CharaSpeed = 8;
        Chara.Charas[0].mPX = 508;
        Chara.Charas[1].mPX = 504;
        Chara.Charas[2].mPX = 500;
        foreach (CharaGenerate c in Chara.Charas)
        {
            c.mPY = 224;
        }
        mGame.Hold(Keys.Right, 1);
        // With the leader at x 508 and speed 8, the leader does not move; the map offset takes the
        // step instead, and the followers near the edge add nothing to it.
        Assert.Equal(-8, MapImage.Map_xF);  // 後ろのキャラは画面の端でもマップをずらさない
        Assert.Equal(508, Chara.Charas[0].mPX);
    }

    [Fact]
    public void MapMenuOpensMovesChoosesAndCloses()
    {
        MenuCommand menu = Map.mMenuCom;
        mGame.Hold(Keys.X, 1);
        Assert.True(Program.MapMenuScene);
        for (int i = 0; i < 6; ++i)
        {
            mGame.Hold(Keys.Down, 1);
        }
        // Six presses on a four-entry list: the cursor must stop on the last entry, and six Ups
        // bring it back to 0.
        Assert.Equal(menu.ComList.Length - 1, menu.ComIdx);
        for (int i = 0; i < 6; ++i)
        {
            mGame.Hold(Keys.Up, 1);
        }
        Assert.Equal(0, menu.ComIdx);
        Assert.Equal(224, Chara.Charas[0].mPY);  // メニュー中は歩かない

        mGame.Hold(Keys.Down, 1);
        mGame.Hold(Keys.Z, 1);
        Assert.True(menu.ComList[1].Choose);
        mGame.Hold(Keys.Down, 1);
        Assert.Equal(1, menu.ComIdx);  // 選んでいる間はカーソルが動かない
        // This point lies inside entry 1's highlight, x from WIDTH-172 to WIDTH-38 and y 60 to 88,
        // and the highlight brush is more red than blue.
        Color chosen = mGame.Shot().GetPixel(Program.WIDTH - 40, 75);
        Assert.True(chosen.R > chosen.B);
        mGame.Hold(Keys.Z, 1);
        Assert.False(menu.ComList[1].Choose);

        // Chooses entry 1 again, so closing with X must clear both the choice and the cursor.
        mGame.Hold(Keys.Z, 1);
        mGame.Hold(Keys.X, 1);
        Assert.False(Program.MapMenuScene);
        Assert.Equal(0, menu.ComIdx);
        Assert.All(menu.ComList, c => Assert.False(c.Choose));
    }

    [Fact]
    public void EncounterOffMap0OpensBattle()
    {
        mGame.Hold(Keys.Z, 300);
        Assert.False(Map.MeetEnemy);  // マップ 0 では敵に会わない

        GoUpToMap1();
        // Walks up and down in map 1 for at most 50 rounds, stopping as soon as an encounter
        // starts.
        for (int i = 0; i < 50 && !Program.BattleScene; ++i)
        {
            mGame.Hold(Keys.Up, 20);
            mGame.Hold(Keys.Down, 20);
        }
        Assert.True(Program.BattleScene);
        Assert.False(Program.MapScene);
        Assert.InRange(Battle.mEnemy.Length, 1, 3);
        // Draw order after an encounter: background and marker at 0 and 1, then every enemy, then
        // the first HP bar right after the last enemy.
        Assert.Same(Battle.mEnemy[0], Battle.mBattleDraw[2]);
        Assert.Same(Battle.mHPBar[0], Battle.mBattleDraw[2 + Battle.mEnemy.Length]);
        Assert.True(BattleEvent.MarkAnime_Flashing);
        Bitmap shot = mGame.Shot();
        Enemy first = Battle.mEnemy[0];
        // The shot is the battle event's first paint, so its counter is 1 and 1/8 is 0, which
        // shows the marker; this point lies inside the triangle, 20 pixels above the enemy.
        Assert.Equal(Color.FromArgb(255, 255, 0), shot.GetPixel(first.mPX + first.mWidth / 2, first.mPY - 20));  // 狙いの印
        Assert.Equal(Color.FromArgb(120, 30, 30), shot.GetPixel(first.mPX + 10, first.mPY + 10));
    }

    [Fact]
    public void PoisonFloorLowersHpDownToZero()
    {
        mGame.Hold(Keys.Down, 24);
        mGame.Hold(Keys.Right, 40);
        Assert.InRange(Chara.Charas[0].mHP, 1, 149);
        // Walks back and forth for more steps; HP must end at exactly 0 and the status bar's brush
        // must switch to red.
        for (int i = 0; i < 6; ++i)
        {
            mGame.Hold(Keys.Left, 12);
            mGame.Hold(Keys.Right, 12);
        }
        Assert.Equal(0, Chara.Charas[0].mHP);
        Assert.Same(StatusBar.sbRed, Map.mStatusBar[0].sbHP);
    }

    [Fact]
    public void HealingSpotFillsHp()
    {
        Chara.Charas[0].mHP = 10;
        // Refreshes the status bar to match the hand-set HP before walking onto the healing spot.
        Map.mStatusBar[0].Update();
        mGame.Hold(Keys.Right, 80);
        Assert.Equal(150, Chara.Charas[0].mHP);
        Assert.Same(StatusBar.sbGreen, Map.mStatusBar[0].sbHP);
    }
}
