/*
 * Runs the field map scene. A Map instance builds the draw lists, and each call of the static
 * KeyDown turns key state into party movement, map scrolling, collision, tile effects, map
 * switches, random encounters and menu control. Scroll position lives in static MapImage fields, a
 * tile index plus a pixel offset per axis, which KeyDown, MapEvent and both MapImage layers read
 * and write together with the Scroll and Change flags on Map. Each moving character's step is
 * applied first and then undone through MapEvent.CharaBack when it leaves the screen or touches a
 * blocked tile, so CharaBack must see the same CharaSpeed, dx/dy and Scroll values that produced
 * the step. An encounter sets MeetEnemy, after which KeyDown counts calls through a white flash
 * and then calls MapEvent.BattleStart to hand over to the battle scene.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

// マップのデータを管理するクラス
class Map
{
    // マップ中に表示を行う時に使用するコマンドウィンドウ用のクラス
    public static MenuCommand mMenuCom = new MenuCommand();
    /// <summary>
    /// Rolls the random encounter in KeyDown.
    /// </summary>
    public static Random r = new Random();
    // TileSize(マップを構成する紋様1つ分の大きさ)
    public static int TileSize = 32;

    /// <summary>
    /// Index of the current map. It selects the entry in MapResource.Map, ObjeMap, Map_WIDTH and
    /// Map_HEIGHT and the BGM in Program.MapMP, and MapEvent.MapChange steps it by one.
    /// </summary>
    public static int MapIdx = 0;
    
    /// <summary>
    /// Set by MapEvent.MapChange. KeyDown consumes it in the same step by regrouping the whole
    /// party at the mover's position, and MapEvent.MapScroll clears it instead of scrolling.
    /// </summary>
    public static bool Change = false;
    /// <summary>
    /// True once the lead's step in the current KeyDown iteration was turned into a map scroll.
    /// MapEvent.CharaBack reads it to choose between undoing the map offset and undoing the
    /// character's position, and then clears it.
    /// </summary>
    public static bool Scroll = false;
    public static bool CharaWalk = false;  //プレイヤーがアニメと連動して移動しているかどうか
    /// <summary>
    /// While true, KeyDown runs the flash countdown and ignores direction keys; BattleStart clears
    /// it.
    /// </summary>
    public static bool MeetEnemy = false;  //プレイヤーが移動しながら敵と遭遇しているかどうか

    static int CharaWalk_Limit = 0;  //プレイヤーが0以外の時 dx,dy == 0 でも移動状態に変更する(32フレーム先まで)

    // 進入してはいけないマップ紋様
    public static byte[] mMapNG = {  1,2,5,6,7,8 };

    // 進入してはいけないオブジェマップ紋様

    public static byte[] mObjeMapNG = {  1,2,3,4,5,6 };


    // HPバークラス
    public static StatusBar[] mStatusBar;


    /// <summary>
    /// Ground layer cut from row 0 of the tile sheet; every cell is drawn.
    /// </summary>
    MapImage mMapImage;
    /// <summary>
    /// Object layer cut from row 1; cells holding 0 are left empty.
    /// </summary>
    MapImage mObjeMapImage;

    // 描画優先順位付きリストのコンテナ
    public List<IDraw> mMapDraw = new List<IDraw>();
    /// <summary>
    /// Drawn after the map list, and only while Program.MapMenuScene is true.
    /// </summary>
    public List<IDraw> mMenuDraw = new List<IDraw>();

    /// <summary>
    /// White overlay, added last to mMapDraw so that it covers tiles, characters and status bars.
    /// </summary>
    Battle_Flag_Flash_Anime mBattle_Flag_Flash_Anime = new Battle_Flag_Flash_Anime();

    // ウィンドウサイズ
    public static int WIDTH;
    public static int HEIGHT;

    /// <summary>
    /// Chara.Charas must already be filled, because one StatusBar is built per character and each
    /// one reads that character's HP and max HP. Items are drawn in the order added: ground,
    /// objects, characters in array order, status bars, then the flash overlay.
    /// </summary>
    public Map()
    {
        // ウィンドウサイズを取得
        WIDTH = Program.WIDTH;
        HEIGHT = Program.HEIGHT;

        // HPBarを作る
        mStatusBar = new StatusBar[Chara.Charas.Length];
        for(int i = 0; i < mStatusBar.Length; ++i)
        {
            mStatusBar[i] = new StatusBar(i);
        }

        //マップタイルと、当たり判定・オブジェクト用マップタイルを作成、適用させる
	    mMapImage = new MapImage(TileSize, WIDTH, HEIGHT, MapResource.Map, 0);
        // The last argument picks the tile-sheet row, so both layers load the same image but use
        // different rows.
        mObjeMapImage = new MapImage(TileSize, WIDTH, HEIGHT, MapResource.ObjeMap, 1);

        // 各マップと、キャラをリストに追加する
        mMapDraw.Add( mMapImage );
        mMapDraw.Add( mObjeMapImage );

        for(int i = 0; i < Chara.Charas.Length; ++i)
        {
            mMapDraw.Add(Chara.Charas[i]);
        }

        for(int i = 0; i < mStatusBar.Length; ++i)
        {
            mMapDraw.Add(mStatusBar[i]);
        }

        mMenuDraw.Add(mMenuCom);
        mMapDraw.Add(mBattle_Flag_Flash_Anime);
    }

    // 各キーの処理
    public static void KeyDown()
    {
        // The speed toggles between 4 and 8.
        if (Program.mDownKey[(int)KeyAction.k速度変更_コマンド決定] == 1)
        {
            // Any speed other than 4 is halved, so 8 goes back to 4.
            if (MapEvent.CharaSpeed == 4)
            {
                MapEvent.CharaSpeed *= 2;
            }
            else
            {
                MapEvent.CharaSpeed /= 2;
            }
        }
        // Encounter countdown, one step per call. Counts 0-3 flip the white flash four times,
        // which ends in the state it started in. Counts 4-9 only wait. At 10 the battle starts and
        // the method returns before the increment, and BattleStart resets the count.
        if (MeetEnemy)  //プレイヤーが敵と遭遇しているとき
        {
            if (MapEvent.BattleStart_Count < 4)
            {
                MapEvent.MeetEnemy();
            }
            else if (MapEvent.BattleStart_Count == 10)
            {
                MapEvent.BattleStart();
                return;
            }
            ++MapEvent.BattleStart_Count;
        }
        if (!Program.MapMenuScene)    //メニューを出していないとき
        {
            if (Program.mDownKey[(int)KeyAction.kマップ_コマンド呼び出し] == 1)
            {
                Program.WindowOpenMP.PlayMP();    //ウィンドウ展開SE
                Program.MapMenuScene = true;    //メニューを出す
            }
            // The menu key still works during the countdown, but no movement or encounter roll
            // happens.
            if (MeetEnemy)  //プレイヤーが敵と遭遇しているとき
            {
                return;
            }
            // The else-if chain takes one direction per call, in the order up, left, down, right,
            // so the lead never moves diagonally. The CharaDirection_Y codes are 1 down, 2 left, 3
            // right and 4 up.
            if (Program.mDownKey[(int)KeyAction.k移動_上] > 0)       //上キーが押されたとき
            {
                Chara.Charas[0].dy = -1;
                Chara.Charas[0].CharaDirection_Y = 4;
            }
            else if (Program.mDownKey[(int)KeyAction.k移動_左] > 0)      //左キーが押されたとき
            {
                Chara.Charas[0].dx = -1;
                Chara.Charas[0].CharaDirection_Y = 2;
            }
            else if (Program.mDownKey[(int)KeyAction.k移動_下] > 0)      //下キーが押されたとき
            {
                Chara.Charas[0].dy = 1;
                Chara.Charas[0].CharaDirection_Y = 1;
            }
            else if (Program.mDownKey[(int)KeyAction.k移動_右] > 0) //右キーが押されたとき
            {
                Chara.Charas[0].dx = 1;
                Chara.Charas[0].CharaDirection_Y = 3;
            }
                // Each walking follower heads for the character before it, as that character
                // stands before anyone moves in this call. Both axes can be nonzero, so followers
                // may step diagonally. The codes match the lead's: dx -1 gives 0/2+2 = 2 and dx 1
                // gives 2/2+2 = 3; with dx 0, dy 1 gives 0*-1+1 = 1 and dy -1 gives (-6/2)*-1+1 =
                // 4.
                for(int i = 1; i < Chara.Charas.Length; ++i)  //移動する可能性がある味方の数だけ回す
                {
                    CharaGenerate mChara = Chara.Charas[i];
                    if(mChara.Walk)  //プレイヤーが移動しているとき
                    {
                         mChara.dx = Math.Sign(Chara.Charas[i-1].mPX - mChara.mPX);
                         mChara.dy = Math.Sign(Chara.Charas[i-1].mPY - mChara.mPY);
                         if(mChara.dx != 0)
                            mChara.CharaDirection_Y = (mChara.dx+1)/2 + 2;
                        else if(mChara.dy != 0)
                            mChara.CharaDirection_Y = ((mChara.dy*3-3)/2) * -1 + 1;
                    }
                }
                CharaWalk_Limit++;
                // The lead is flagged as walking on every call while the menu is closed.
                Chara.Charas[0].Walk = true;
                // Characters move only on a call where the lead has a direction; otherwise the
                // else branch resets everyone's walk animation.
                if (Chara.Charas[0].dx != 0 || Chara.Charas[0].dy != 0)
                {
                    // Each walking character in turn takes its step, is tested, and may be stepped
                    // back before the next one moves; index 0 is the lead.
                    for(int i=0; i < Chara.Charas.Length; ++i)  //プレイヤーがいる場合、味方も移動させる
                    {
                        CharaGenerate mChara = Chara.Charas[i];
                        if(mChara.Walk)  //プレイヤーが移動しているとき
                        {
                            //プレイヤーが移動キーを押した時の移動量に応じて、プレイヤーの位置情報が更新されていく
                            mChara.mPX += mChara.dx * MapEvent.CharaSpeed;
                            mChara.mPY += mChara.dy * MapEvent.CharaSpeed;

                            int chara_x = mChara.mPX;
                            int chara_y = mChara.mPY;

                            // The pixel offset is negated so it can be added to screen
                            // coordinates, and a screen pixel maps to tile (pixel -
                            // offset)/TileSize + Map_x. For example, with TileSize 32, Map_xF -8
                            // and chara_x 100, (100 + 8)/32 = 3, and Map_x is then added.
                            int waku_x = MapImage.Map_xF * -1;
                            int waku_y = MapImage.Map_yF * -1;

                            // Samples four points: the left edge x and the right edge x +
                            // bm_width, on rows y and y + TileSize. Entries 0-3 come from the
                            // ground layer and entries 4-7 from the object layer at the same
                            // points.
                            int[] charasPoint =
                            {   // マップタイル番号(←プレイヤー / ↓プレイヤー)
                                MapResource.Map[Map.MapIdx][(chara_y + waku_y) / TileSize + MapImage.Map_y, (chara_x + waku_x) / TileSize + MapImage.Map_x],  // 上左
                                MapResource.Map[Map.MapIdx][(chara_y + waku_y) / TileSize + MapImage.Map_y, (chara_x + waku_x + mChara.bm_width) / TileSize + MapImage.Map_x],  // 上右
                                MapResource.Map[Map.MapIdx][(chara_y + waku_y + TileSize) / TileSize + MapImage.Map_y, (chara_x + waku_x) / TileSize + MapImage.Map_x],     // 下左
                                MapResource.Map[Map.MapIdx][(chara_y + waku_y + TileSize) / TileSize + MapImage.Map_y, (chara_x + waku_x + mChara.bm_width) / TileSize + MapImage.Map_x],     // 下右

                                // 地面設置オブジェクト番号(←プレイヤー / ↓プレイヤー)
                                MapResource.ObjeMap[Map.MapIdx][(chara_y + waku_y) / TileSize + MapImage.Map_y, (chara_x + waku_x) / TileSize + MapImage.Map_x],  // 上左
                                MapResource.ObjeMap[Map.MapIdx][(chara_y + waku_y) / TileSize + MapImage.Map_y, (chara_x + waku_x + mChara.bm_width) / TileSize + MapImage.Map_x],  // 上右
                                MapResource.ObjeMap[Map.MapIdx][(chara_y + waku_y + TileSize) / TileSize + MapImage.Map_y, (chara_x + waku_x) / TileSize + MapImage.Map_x],     // 下左
                                MapResource.ObjeMap[Map.MapIdx][(chara_y + waku_y + TileSize) / TileSize + MapImage.Map_y, (chara_x + waku_x + mChara.bm_width) / TileSize + MapImage.Map_x],     // 下右
                            };


                            // Adds 1 when the index is even and subtracts 1 when it is odd, so it
                            // alternates between an even value and the next odd one, and the frame
                            // column changes only on every second step.
                            mChara.CharaWalk_Idx += (mChara.CharaWalk_Idx &  1) * -2 + 1;
                            if((mChara.CharaWalk_Idx & 1) == 0)
                            {
                                // When bit 1 is clear the column moves up by one, and when it is
                                // set the column moves down by one. Trace from idx 0 and column 1:
                                // idx 1; idx 0 gives column 2, a footstep and idx 2; idx 3; idx 2
                                // gives column 1; idx 3; idx 2 gives column 0, a footstep and idx
                                // -4; then -3, and -4 gives column 1.
                                mChara.CharaDirection_X += (mChara.CharaWalk_Idx & 2) * -1 + 1;
                                if(mChara.CharaDirection_X == 0 || mChara.CharaDirection_X == 2)
                                {
                                    Program.FootstepMP.PlayMP();
                                    // At either end column (0 or 2), a footstep sound plays and
                                    // bit 1 of CharaWalk_Idx is flipped by adding +2 or -6
                                    // (example: idx 2 has bit 1 set, so it becomes 2 - 6 = -4, whose
                                    // bit 1 is clear). This reverses the swing for the next step.
                                    mChara.CharaWalk_Idx += (mChara.CharaWalk_Idx & 2) * -4 + 2;
                                }
                            }
                            //プレイヤーが画面内に入ってるかどうか
                            if (i == 0 && ((chara_x / TileSize < 5 && MapImage.Map_x > 0) || (chara_x / TileSize > Program.WIDTH / TileSize - 5 && MapImage.Map_x < MapResource.Map_WIDTH[MapIdx] - Program.WIDTH / TileSize)))  // スクロールさせるのは先頭だけ
                            {
                                // Only the lead scrolls the map here. It scrolls when its x is
                                // within 5 tiles of the left edge while columns remain to the
                                // left, or beyond WIDTH/TileSize - 5 while columns remain to the
                                // right. The offset moves opposite to dx, so the map slides under
                                // the lead.
                                MapImage.Map_xF += mChara.dx * MapEvent.CharaSpeed * -1;    // マップが横にずれていく
                                // The offset snaps back to 0 once it reaches ±TileSize, also when the
                                // speed changed in the middle of a scroll.
                                if (Math.Abs(MapImage.Map_xF) >= TileSize)    // マップのずれが 1 マップタイル分になったら
                                {
                                    // For example, at speed 4 moving right, the offset goes -4,
                                    // -8, and so on to -32 over eight steps; then Map_x grows by 1
                                    // and the offset resets.
                                    MapImage.Map_x += mChara.dx;    // マップを横に 1 タイル分ずらす
                                    MapImage.Map_xF = 0;
                                }

                                // Scroll is still false at this point, so this call undoes the
                                // lead's pixel step and keeps it at the same screen place while
                                // the map moves.
                                MapEvent.CharaBack(0, false);
                                // The corners were sampled before the scroll. Resampling with the
                                // new offset and tile origin keeps the collision tests below in
                                // line with what is drawn.
                                MapEvent.charasPoint_Update(ref charasPoint, 0);
                                // From here on, a CharaBack for this step undoes the scroll rather
                                // than the position.
                                Map.Scroll = true;
                            }
                            else if (i == 0 && ((chara_y / TileSize < 5 && MapImage.Map_y > 0) || (chara_y / TileSize > Program.HEIGHT / TileSize - 5 && MapImage.Map_y < MapResource.Map_HEIGHT[MapIdx] - Program.HEIGHT / TileSize)))
                            {
                                // Same handling for the vertical axis with rows. Because this is
                                // an else-if, at most one axis scrolls per step.
                                MapImage.Map_yF += mChara.dy * MapEvent.CharaSpeed * -1;   // マップが縦にずれていく
                                if (Math.Abs(MapImage.Map_yF) >= TileSize)    // マップのずれが 1 マップタイル分になったら
                                {
                                    MapImage.Map_y += mChara.dy;    // マップを上か下に 1 タイル分ずらす
                                    MapImage.Map_yF = 0;
                                }

                                MapEvent.CharaBack(0, false);
                                MapEvent.charasPoint_Update(ref charasPoint, 0);
                                Map.Scroll = true;
                            }
                            //マップの端に行った場合の処理

                            if (mChara.mPX < 0 || mChara.mPX + mChara.bm_width > Program.WIDTH || mChara.mPY < 0 || mChara.mPY + TileSize > Program.HEIGHT)  //プレイヤーがマップの端にいた場合
                            {
                                // Screen bounds are tested in screen pixels, after any scroll. A
                                // rejection undoes index 0's step and ends the whole call, so
                                // later characters and the encounter roll are skipped on this
                                // call.
                                MapEvent.CharaBack(0, true);  //プレイヤーの位置を戻す
                                return;  //ここから先の処理はスルーする
                            }

                            //進入してはいけないマップタイルを踏んでいるかどうか
                            for (int i2 = 0; i2 < mMapNG.Length; ++i2)
                                if (charasPoint[0] == mMapNG[i2] || charasPoint[1] == mMapNG[i2] || charasPoint[2] == mMapNG[i2] || charasPoint[3] == mMapNG[i2])
                                {
                                    // Any of the four ground corners holding a value listed in
                                    // mMapNG rejects the step in the same way as the screen edge.
                                    MapEvent.CharaBack(0, true);  //プレイヤーの位置を戻す
                                    return;  //ここから先の処理はスルーする
                                }
                            //進入してはいけないマップオブジェクトを踏んでいるかどうか
                            for (int i2 = 0; i2 < mObjeMapNG.Length; ++i2)
                                if (charasPoint[4] == mObjeMapNG[i2] || charasPoint[5] == mObjeMapNG[i2] || charasPoint[6] == mObjeMapNG[i2] || charasPoint[7] == mObjeMapNG[i2])
                                {
                                    // Object values listed in mObjeMapNG (1-6) block the step in
                                    // the same way.
                                    MapEvent.CharaBack(0, true);  //プレイヤーの位置を戻す
                                    return;  //ここから先の処理はスルーする
                                }
                            //回復の置物か毒の床を踏んでいるかどうか
                            if (charasPoint[4] == 7 || charasPoint[5] == 7 || charasPoint[6] == 7 || charasPoint[7] == 7)
                            {
                                // Object value 7 restores this character's HP on every step taken
                                // on it; value 8 costs 2 HP per step instead.
                                MapEvent.MaxHeal(i);
                            }
                            else if (charasPoint[4] == 8 || charasPoint[5] == 8 || charasPoint[6] == 8 || charasPoint[7] == 8)
                            {
                                MapEvent.Poison(2, i);
                            }
                            //マップ切り替え点をを踏んでいるかどうか
                            if (charasPoint[0] == 11 || charasPoint[1] == 11 || charasPoint[2] == 11 || charasPoint[3] == 11)
                            {
                                // Ground value 11 leads to the next map and value 10 to the
                                // previous one. The mover is placed two tiles above the bottom of
                                // the screen; for example, with a 640-pixel height, 640/32 = 20,
                                // so mPY = 18*32 = 576.
                                MapEvent.MapChange(1);
                                mChara.mPY = (TileSize * (Program.HEIGHT / TileSize - 2));
                            }
                            else if (charasPoint[0] == 10 || charasPoint[1] == 10 || charasPoint[2] == 10 || charasPoint[3] == 10)
                            {
                                MapEvent.MapChange(-1);
                                // Two tiles below the top, 64 pixels with 32-pixel tiles, which
                                // matches MapChange showing the top rows of the previous map.
                                mChara.mPY = (TileSize * 2);
                            }
                            // MapChange cleared every Walk flag. Setting them all true here lets
                            // the whole party move again from the shared spot.
                            if (Map.Change)  //マップが切り替わったら、一行全員を同じ位置に着かせる
                            {
                                Map.Change = false;
                                MapImage.Map_yF = 0;  //縦のずれを残さない
                                for (int i2 = 0; i2 < Chara.Charas.Length; ++i2)
                                {
                                    Chara.Charas[i2].mPX = mChara.mPX;
                                    Chara.Charas[i2].mPY = mChara.mPY;
                                    Chara.Charas[i2].dx = Chara.Charas[i2].dy = 0;
                                    Chara.Charas[i2].Walk = true;
                                }
                            }
                        }
                        // This clears Scroll so that the next character's CharaBack undoes its
                        // own position instead of the map.
                        Scroll = false;
                        // Direction keys must therefore be held. On the next call the lead's dx/dy
                        // are set again from the keys, and each follower's from positions.
                        mChara.dx = mChara.dy= 0;  //最後に移動量を0にする
                    }
                }
                else
                {
                    // Standing still puts every character back on column 1 and restarts the step
                    // counter at 0.
                    for(int i = 0; i < Chara.Charas.Length; ++i)
                    {
                        Chara.Charas[i].CharaDirection_X = 1;
                        Chara.Charas[i].CharaWalk_Idx = 0;
                    }
                }
                // The confirm key and all four move keys roll for an encounter. Each roll is 1 in
                // 100 on any map other than map 0.
                if (Program.mDownKey[(int)KeyAction.kマップコマンド_対象の決定] != 0 || Program.mDownKey[(int)KeyAction.k移動_上] != 0 || Program.mDownKey[(int)KeyAction.k移動_左] != 0 || Program.mDownKey[(int)KeyAction.k移動_下] != 0 || Program.mDownKey[(int)KeyAction.k移動_右] != 0)  // いずれかのキーが押されていたら
                {
                    if (MapIdx != 0)
                    {
                        // r.Next(0, 100) gives 0-99, so encount is 1-100 and only 1 starts an
                        // encounter.
                        int encount = r.Next(0, 100) + 1;  //敵とのエンカウント率を決める
                        if (encount == 1)  //遭遇した時
                        {
                            // The map BGM stops here; BattleStart starts the battle music after
                            // the flash countdown.
                            Program.MapMP[MapIdx].StopMP();  //マップBGMを停止
                            Program.MeetEnemyMP.PlayMP();
                            MeetEnemy = true;  //敵と遭遇したフラグをオンにする
                        }
                    }
                }
        }
        else 
        {
            // Confirm toggles the Choose flag of the item under the cursor, with an open or a
            // close sound.
            if (Program.mDownKey[(int)KeyAction.kマップコマンド_対象の決定] == 1)
            {
                if (!mMenuCom.ComList[mMenuCom.ComIdx].Choose)  //カーソルの位置の項目を選んでいなかったら
                {
                    Program.WindowOpenMP.PlayMP();  //SE再生
                    mMenuCom.ComList[mMenuCom.ComIdx].Choose = true;  //選択をONにする
                }
                else  //選んでいたら
                {
                    Program.WindowCloseMP.PlayMP();  //SE再生
                    mMenuCom.ComList[mMenuCom.ComIdx].Choose = false;  //選択をOFFにする
                }
            }
            if (Program.mDownKey[(int)KeyAction.kマップコマンド_カーソル移動_下] == 1)
            {
                Program.WindowMoveMP.PlayMP();  //SE再生
                // The cursor stays put while an item is chosen, and it stops at the first and last
                // entries without wrapping. The move sound plays even when the cursor cannot move.
                if (!mMenuCom.ComList[mMenuCom.ComIdx].Choose)
                {
                    if (mMenuCom.ComIdx < mMenuCom.ComList.Length - 1)
                    {
                        ++mMenuCom.ComIdx;  //カーソルの位置を変える
                    }
                }
            }
            if (Program.mDownKey[(int)KeyAction.kマップコマンド_カーソル移動_上] == 1)
            {
                Program.WindowMoveMP.PlayMP();  //SE再生
                if (!mMenuCom.ComList[mMenuCom.ComIdx].Choose)
                {
                    if (mMenuCom.ComIdx > 0)
                    {
                        --mMenuCom.ComIdx;  //カーソルの位置をを変える
                    }
                }
            }
            // This key closes the menu and clears the cursor position and every item's selection,
            // so the menu reopens fresh.
            if (Program.mDownKey[(int)KeyAction.k戦闘_コマンド呼び出し] == 1)
            {
                Program.WindowCloseMP.PlayMP();    //ウィンドウ展開SE
                Program.MapMenuScene = false;    //メニューを消す
                mMenuCom.ComIdx = 0;  
                for (int i = 0; i < mMenuCom.ComList.Length; ++i)
                {
                    mMenuCom.ComList[i].Choose = false;  //カーソルの位置と選択を初期化する
                }
            }
        }
        
    }

    /// <summary>
    /// Map items draw in list order, so later ones cover earlier ones. The menu list draws last,
    /// and only while the menu is open.
    /// </summary>
    public void Paint(Graphics g)
    {
        foreach (IDraw mDraw in mMapDraw)
        {
            mDraw.draw(g);
        }
        if (Program.MapMenuScene)
        {
            foreach (IDraw mDraw in mMenuDraw)
            {
                mDraw.draw(g);
            }
        }
    }
}

// マップ上のキャラに影響を与えるクラス
class MapEvent
{
    /// <summary>
    /// Picks the enemy count in BattleStart.
    /// </summary>
    public static Random r = new Random();

    /// <summary>
    /// State for CharaWalkAnime. CharaWalkImage_Idx swings between 0 and 2, starting at 1, and the
    /// Turn flag gives the direction of the swing.
    /// </summary>
    public static bool CharaWalkAnime_Turn = false;
    public static int CharaWalkAnime_Idx = 0;
    public static int CharaWalkImage_Idx = 1;
    /// <summary>
    /// Pixels moved per step; KeyDown switches it between 4 and 8. Step undo and tile-reset
    /// arithmetic both use the current value.
    /// </summary>
    public static int CharaSpeed = 4;  // キャラクターのスピード


    /// <summary>
    /// Calls since the encounter began; KeyDown advances it and BattleStart resets it.
    /// </summary>
    public static int BattleStart_Count = 0;

    /// <summary>
    /// Read by Battle_Flag_Flash_Anime to paint the white screen.
    /// </summary>
    public static bool MeetEnemy_FlashLit = false;


    // キャラが、台に飛んだり、テレポしたりの時にキャラとマップを戻す
    public static void CharaBack( int idx, bool _stop)
    {
        // Undoes one step of character idx using its current dx/dy and CharaSpeed, so it must run
        // before either changes. If the step scrolled the map, the scroll is pulled back;
        // otherwise the character's own position is.
        if (Map.Scroll) // プレイヤー横移動
        {
            if (MapImage.Map_xF != 0 || MapImage.Map_yF != 0)
            {
                MapImage.Map_xF -= Chara.Charas[idx].dx * MapEvent.CharaSpeed * -1;  // マップをもとの位置に戻す
                MapImage.Map_yF -= Chara.Charas[idx].dy * MapEvent.CharaSpeed * -1;  // マップをもとの位置に戻す
            }
            else  // ずれが 1 タイル分になって 0 に戻った直後なら、ずらしたタイルも戻す
            {
                // If the offset had just reached a whole tile and reset to 0, the tile index is
                // moved back and the offset restored to what it held before the step. For example,
                // with dx 1 and speed 4, -28 became -32, which gave Map_x + 1 and offset 0; the
                // undo gives Map_x - 1 and offset -(32 - 4) = -28.
                MapImage.Map_x -= Chara.Charas[idx].dx;
                MapImage.Map_y -= Chara.Charas[idx].dy;
                MapImage.Map_xF = Chara.Charas[idx].dx * (Map.TileSize - MapEvent.CharaSpeed) * -1;
                MapImage.Map_yF = Chara.Charas[idx].dy * (Map.TileSize - MapEvent.CharaSpeed) * -1;
            }
            // Cleared so that a second undo in the same step would move the character instead of
            // the map.
            Map.Scroll = false;
                
        }
        else {
            // Without a scroll, the character's own pixel step is subtracted.
            Chara.Charas[idx].mPX -= Chara.Charas[idx].dx * MapEvent.CharaSpeed; // プレイヤーの位置をもとの位置に戻す
            Chara.Charas[idx].mPY -= Chara.Charas[idx].dy * MapEvent.CharaSpeed;
        }
        // With _stop set, dx/dy are zeroed so no further movement comes from this step.
        if(_stop)
        {
            Chara.Charas[idx].dx = Chara.Charas[idx].dy = 0;
        }
    }

    // マップが移動した時に行われるキャラの座標更新
    public static void charasPoint_Update(ref int[] charasPoint, int idx)
    {
        // Rebuilds the eight corner samples with the same formula as KeyDown, using the current
        // offset and tile origin, and replaces the caller's array through ref.
        int chara_x = Chara.Charas[idx].mPX;
        int chara_y = Chara.Charas[idx].mPY;
        int waku_x = MapImage.Map_xF * -1;
        int waku_y = MapImage.Map_yF * -1;

        charasPoint = new int[]  // マップタイル番号(← プレイヤー / ↓ プレイヤー)
        {
            MapResource.Map[Map.MapIdx][(chara_y + waku_y) / Map.TileSize + MapImage.Map_y, (chara_x + waku_x) / Map.TileSize + MapImage.Map_x],  // 上左
            MapResource.Map[Map.MapIdx][(chara_y + waku_y) / Map.TileSize + MapImage.Map_y, (chara_x + waku_x + Chara.Charas[idx].bm_width) / Map.TileSize + MapImage.Map_x],  // 上右
            MapResource.Map[Map.MapIdx][(chara_y + waku_y + Map.TileSize) / Map.TileSize + MapImage.Map_y, (chara_x + waku_x) / Map.TileSize + MapImage.Map_x],     // 下左
            MapResource.Map[Map.MapIdx][(chara_y + waku_y + Map.TileSize) / Map.TileSize + MapImage.Map_y, (chara_x + waku_x + Chara.Charas[idx].bm_width) / Map.TileSize + MapImage.Map_x],     // 下右

            // 地面設置オブジェクト番号(← プレイヤー / ↓ プレイヤー)
            MapResource.ObjeMap[Map.MapIdx][(chara_y + waku_y) / Map.TileSize + MapImage.Map_y, (chara_x + waku_x) / Map.TileSize + MapImage.Map_x],  // 上左
            MapResource.ObjeMap[Map.MapIdx][(chara_y + waku_y) / Map.TileSize + MapImage.Map_y, (chara_x + waku_x + Chara.Charas[idx].bm_width) / Map.TileSize + MapImage.Map_x],  // 上右
            MapResource.ObjeMap[Map.MapIdx][(chara_y + waku_y + Map.TileSize) / Map.TileSize + MapImage.Map_y, (chara_x + waku_x) / Map.TileSize + MapImage.Map_x],     // 下左
            MapResource.ObjeMap[Map.MapIdx][(chara_y + waku_y + Map.TileSize) / Map.TileSize + MapImage.Map_y, (chara_x + waku_x + Chara.Charas[idx].bm_width) / Map.TileSize + MapImage.Map_x],     // 下右
        };
        return;
    }


    public static void MaxHeal(int CharaNumber)
    {
        // HP is set to max, and the bar is refreshed so its length and colour follow.
        Program.HealMP.PlayMP();
        Chara.Charas[CharaNumber].mHP = Chara.Charas[CharaNumber].mMHP;
        Map.mStatusBar[CharaNumber].Update();
    }

    // HP は 0 で止まる
    public static void Poison(int _damage, int CharaNumber)
    {
        // Damage lowers HP but not below 0, and then the bar is refreshed.
        Program.PoisonMP.PlayMP();
        Chara.Charas[CharaNumber].mHP = Math.Max(0, Chara.Charas[CharaNumber].mHP - _damage);
        Map.mStatusBar[CharaNumber].Update();
    }


    // マップを切り替える
    public static void MapChange(int _ChangeIdx)
    {

        // The old BGM is stopped before MapIdx changes, because MapMP is indexed by it.
        Program.MapMP[Map.MapIdx].StopMP();  //現在のマップと対になっているBGMを停止する
        // _ChangeIdx is expected to be -1 or 1. MapMP and the MapResource lists must have an entry
        // for the new index.
        Map.MapIdx += _ChangeIdx;  //_ChangeIdx(-1か1)によって1つ隣のマップタイルに移動する
        Program.MapMP[Map.MapIdx].LoopPlayMP();  //_ChangeIdx点滅移動したマップと対になっているBGMをループで流す
        if (_ChangeIdx > 0)  //2つ目のマップタイルに移動した時の場合
        {
            // Moving forward shows the last screenful of rows; for example, a map 40 rows high
            // with 18 rows on screen gets Map_y = 22. Map_x is left as it was.
            MapImage.Map_y = MapResource.Map_HEIGHT[Map.MapIdx] - Map.HEIGHT / Map.TileSize;  //画面に表示されるマップタイルの位置を更新(左下に一番近いタイルが一番左下に来る位置)
        }
        else  //1つめのマップタイルに移動した時の場合
        {
            MapImage.Map_y = 0;  //画面に表示させるマップタイルの位置を0にして左上にする
        }
        for(int i = 0; i < Chara.Charas.Length; ++i)
        {
            // Everyone stops walking until KeyDown sees Change and regroups the party.
            Chara.Charas[i].Walk = false;
        }
        Map.Change = true;  //画面遷移中
    }

    
    // マップスクロールとその移動距離を 1 つのメソッドにしました
    // 引数には、移動対象とずれの変数と たす数(-1, -1 or 1) を使い
    // たす数を使って移動量を決めます

    // もとは相対移動における、ただのスクロール
    public static void MapScroll(ref int _map_, ref int map_, ref int map_F, int Idx)
    {
        // Steps one axis by one tile: map_ moves by Idx and the pixel offset moves CharaSpeed
        // against it. A pending Change is consumed instead, so the first call after a map switch
        // scrolls nothing.
        if (Map.Change) 
        {
            Map.Change = false;
        }
        else
        {
            map_ = map_ + Idx;  //マップタイル画像配列の添え字
            if (Idx < 0)
            {
                map_F = map_F + MapEvent.CharaSpeed;  //マップタイルの画像をずらす
            }
            else
            {
                map_F = map_F - MapEvent.CharaSpeed;
            }
            Map.Scroll = true;
        }
    }
    // マップ横軸スクロール後，スクロール移動距離と現在座標との相対距離の境界で，スクロールをやめて中心座標を切り替える
    public static void Scroll_Now(ref int _map_, ref int map_, ref int map_F )
    {
        // Keeps growing the offset away from 0 by CharaSpeed until its size reaches 30 or more,
        // then copies map_ into _map_, zeroes the offset and clears Scroll. For example, at speed
        // 4 starting from -4 it goes -8 through -28 to -32, and the next call commits. Each call
        // also advances CharaWalkAnime_Idx.
        if (map_F != 0 && Math.Abs(map_F) < 30)
        {
            map_F = map_F + Math.Sign(map_F) * MapEvent.CharaSpeed;
        }
        else
        {
            _map_ = map_;
            map_F = 0;
            Map.Scroll = false;
        }
        ++MapEvent.CharaWalkAnime_Idx;
    }

    public static void CharaMove_Now(ref int chara, ref int chara_)
    {
        // Moves the pixel coordinate chara toward the tile coordinate chara_ * TileSize by
        // CharaSpeed. At speed 6 with 3 pixels left, the step shrinks to 3 so it lands exactly,
        // and arrival clears Map.CharaWalk. For example, tile 5 is pixel 160, and at speed 4 the
        // coordinate goes 152, 156, 160.
        int _CharaSpeed = CharaSpeed;
        if(_CharaSpeed == 6 && Math.Abs(chara - chara_ * Map.TileSize) == 3)
            _CharaSpeed = 3;
        chara = chara + Math.Sign(chara_ * Map.TileSize - chara) * _CharaSpeed; 
        if (chara == chara_ * Map.TileSize)
            Map.CharaWalk = false;


    }
    public static void CharaWalkAnime()
    {
        // Ping-pong: from index 1 with Turn false it goes 0 (Turn set), 1, 2 (Turn cleared), 1, 0,
        // and so on. Every walking character's column moves by the same amount each call.
        if (CharaWalkAnime_Turn)
        {
            for(int i=0; i< Chara.Charas.Length; ++i)  // 連れている全てのキャラの添え字が1追加のアニメーション
            {
                if(Chara.Charas[i].Walk)
                {
                    ++Chara.Charas[i].CharaDirection_X;
                }
            }
            ++CharaWalkImage_Idx;
            if (CharaWalkImage_Idx == 2)
            {
                CharaWalkAnime_Turn = false;
            }
        }
        else
        {
            for(int i=0; i< Chara.Charas.Length; ++i)  // 連れている全てのキャラの添え字が1減少のアニメーション
            {
                if(Chara.Charas[i].Walk)
                {
                    --Chara.Charas[i].CharaDirection_X;
                }
            }
            --CharaWalkImage_Idx;
            if (CharaWalkImage_Idx == 0)
            {
                CharaWalkAnime_Turn = true;
            }
        }
    }
    // 敵と遭遇したときの点滅イベント
    public static void MeetEnemy()
    {
        // Flips the flash flag; KeyDown calls it four times per encounter.
        if (!MeetEnemy_FlashLit)
        {
            MeetEnemy_FlashLit = true;
        }
        else
        {
            MeetEnemy_FlashLit = false;
        }
    }

    public MapEvent() { 
    }

    public static void BattleStart()
    {
        Program.MapScene = false;
        Program.BattleScene = true;
        KeyAction.EnemyArrayNumber = 0;
        // r.Next(0, 3) gives 0-2, so there are 1 to 3 enemies.
        int EnemyMax_Rand = r.Next(0, 3) + 1;
        EnemyGenerate mEnemy = new EnemyGenerate(EnemyMax_Rand);
        // The lead's battle bar is built from its current HP and MP.
        Battle.mHPBar[0] = new HPBar(180, 150, Chara.Charas[0].mMHP, Chara.Charas[0].mHP, Chara.Charas[0].mMMP, Chara.Charas[0].mMP);
        // Enemies are inserted at index 2 of the battle draw list, with the HP bars right after
        // them.
        Battle.mBattleDraw.InsertRange(2, Battle.mEnemy);
        Battle.mBattleDraw.InsertRange(2 + Battle.mEnemy.Length, Battle.mHPBar);
        
        BattleEvent.MarkAnime_Flashing = true;
        Battle.mHPBar[0].BarHPupdate(Chara.Charas[0].mHP, Chara.Charas[0].mMP);
        Program.BattleStartVoiceMP.PlayMP();  //バトル開始ボイスを出す
        Program.BattleMP.LoopPlayMP();  //戦闘曲をループさせる
        // Resetting the count and MeetEnemy lets the next encounter run its countdown from the
        // start.
        BattleStart_Count = 0;
        Map.MeetEnemy = false;  //戦闘開始が始まったら、このフラグを下げる
    }
}
// マップ画像のスクロールに関するクラス
class MapImage : IDraw
{
    // マップのリソースを持つ byte型 二次元配列
    List<byte[,]> Map_Resource;

    /// <summary>
    /// One bitmap per tile column of the sheet, all taken from row BM_Idx; a tile value indexes
    /// into this array.
    /// </summary>
    Bitmap[] Map_BM;

    int BM_Idx;
    int TileSize;
    int WIDTH;
    int HEIGHT;


    public MapImage(int tilesize, int width, int height, List<byte[,]> map_resource, int bm_idx)
    {
        TileSize = tilesize;
        WIDTH = width;
        HEIGHT = height;
        Map_Resource = map_resource;
        BM_Idx = bm_idx;
        #region マップ用 各 Bitmap の読み込みと分割

        Bitmap map_tile = new Bitmap("map_tile.png");  // マップ用リソース
        // The tile count is the sheet width divided by TileSize; for example, a 320-pixel-wide
        // sheet gives 10 tiles.
        Map_BM = new Bitmap[map_tile.Width / TileSize];

        // 一枚ずつ Map_BM 配列に格納
        for (int i = 0; i < Map_BM.Length; ++i)
        {
            Map_BM[i] = map_tile.Clone( new Rectangle(TileSize * i, TileSize * bm_idx, TileSize, TileSize), map_tile.PixelFormat);
        }
        map_tile.Dispose();  // 切り分けたら元の画像は閉じる
        #endregion

    }


    /// <summary>
    /// Map_x and Map_y are the map tile shown in the top-left cell. They are static, so both
    /// layers, KeyDown and MapEvent share one scroll state. Map_X and Map_Y are per-cell working
    /// values in draw, and _Map_x and _Map_y hold the origin copied at the start of each draw.
    /// </summary>
    public static int Map_X = 0, Map_Y = 0, Map_x = 0, Map_y = 0, _Map_x = 0, _Map_y = 0;
    /// <summary>
    /// Pixel offsets added to every tile position; KeyDown resets them to 0 each time their size
    /// reaches TileSize.
    /// </summary>
    public static int Map_xF = 0, Map_yF = 0;  // マップ移動時のズレ保存用




    public void draw(Graphics g)
    {
        #region マップ移動ずれ調整

        // Map_x/Map_y only change together with their own offset (or on a map change), so the
        // draw origin follows them every frame, also while the other axis is still offset.
        _Map_x = Map_x;  // 描画座標をマップの位置に合わせる
        _Map_y = Map_y;
        #endregion

        // 描画するマップタイル等の数を決める
        int tileX0 = 0, tileX1 = 0, tileY0 = 0, tileY1 = 0;
        // One extra column or row is drawn on each side that still has map beyond the view, so a
        // nonzero offset shows the neighbouring tiles. At the map's edges no cell outside the map
        // array is read.
        if (_Map_x > 0)  // _Map_x 以下に何も置かない為のもの
        {
            tileX0 = -1;
        }
        if (_Map_x < MapResource.Map_WIDTH[Map.MapIdx] - Map.WIDTH / TileSize)  // Map_WIDTH - 正規に描画する横のタイル数 ＞ _Map_x の時
        {
            tileX1 = 1;
        }
        if (_Map_y > 0)  // _Map_y 以下に何も置かない為のもの
        {
            tileY0 = -1;
        }
        if (_Map_y < MapResource.Map_HEIGHT[Map.MapIdx] - Map.HEIGHT / TileSize)  // Map_HEIGHT - 正規に描画する縦のタイル数 ＞ _Map_y の時
        {
            tileY1 = 1;
        }

        // マップを作る
        for (int y = tileY0; y < HEIGHT / TileSize + tileY1; ++y)
        {
            // x runs over screen cells from tileX0 up to WIDTH/TileSize + tileX1 - 1, and the map
            // cell is x + _Map_x.
            for (int x = tileX0; x < WIDTH / TileSize + tileX1; ++x)
            {
                Map_Y = y + _Map_y;  // 正規描画時の y 座標
                Map_X = x + _Map_x;  // 正規描画時の x 座標

                // The ground layer draws every cell with its value as the bitmap index. The object
                // layer skips 0 and uses value - 1, since 0 marks an empty cell.
                if (BM_Idx != 1)  // 一番下(れんがが囲むマップ)
                {
                    // Screen position is the cell position plus the offset; for example, cell 3
                    // with Map_xF -8 lands at 88.
                    g.DrawImage(Map_BM[Map_Resource[Map.MapIdx][Map_Y, Map_X]], x * TileSize + Map_xF, y * TileSize + Map_yF);
                }
                else if (Map_Resource[Map.MapIdx][Map_Y, Map_X] != 0)  // 一番上(覆い隠すマップ)
                {
                    g.DrawImage(Map_BM[Map_Resource[Map.MapIdx][Map_Y, Map_X] - 1], x * TileSize + Map_xF, y * TileSize + Map_yF);
                }
            }
        }
    }
}

/// <summary>
/// Fills a fixed 900 by 600 area white while MapEvent.MeetEnemy_FlashLit is set, and draws nothing
/// otherwise.
/// </summary>
class Battle_Flag_Flash_Anime : IDraw
{
    SolidBrush sbWhite = new SolidBrush(Color.White);

    public void draw(Graphics g)
    {

       if(MapEvent.MeetEnemy_FlashLit)
       {
           g.FillRectangle(sbWhite, 0, 0, 900, 600);
       }
    }
}
/// <summary>
/// Draws one party member's plate: frame image, name, HP, max HP, level, and a filled polygon whose
/// length follows HP. Plates sit 50 pixels apart by character index.
/// </summary>
class StatusBar : IDraw
{
    public static SolidBrush sbWhite = new SolidBrush(Color.White);
    /// <summary>
    /// All bar colours are drawn at alpha 230.
    /// </summary>
    public static SolidBrush sbGreen = new SolidBrush(Color.FromArgb(230, 120, 200, 50));//薄い緑
    public static SolidBrush sbOrange = new SolidBrush(Color.FromArgb(230, 230, 190, 30));//薄い黄色
    public static SolidBrush sbRed = new SolidBrush(Color.FromArgb(230, 255, 20, 5));//薄い赤

    Font f10 = new Font("Impact 標準", 10);
    public SolidBrush sbHP;
    /// <summary>
    /// Holds the full length of 238 until the constructor scales it; after that it is the current
    /// bar length in pixels.
    /// </summary>
    public float HPBar_X = 238f;
    public Point[] point; 
    /// <summary>
    /// Pixels per HP point: 238 divided by max HP.
    /// </summary>
    public float HPBar_Division_X;
    public int CharaNumber;
    
    public Bitmap Flame_BM;

    public StatusBar(int _CharaNumber)
    { 
        HPBar_X = 238f;
        CharaNumber = _CharaNumber;

        Flame_BM = new Bitmap("Flame.png");

        // Six polygon corners. Points 0 and 5 fix the left edge at x 94, and points 1-4 shape the
        // right end and are moved by Update.
        point= new Point[6];

        point[0] = new Point(94, 23 + 50*CharaNumber);
        point[1] = new Point((int)HPBar_X + 94 + 6, 23 + 50 * CharaNumber);
	    point[2] = new Point((int)HPBar_X + 94 +3, 27 + 50 * CharaNumber);
        point[3] = new Point((int)HPBar_X +94 - 111, 28 + 50 * CharaNumber);
        point[4] = new Point((int)HPBar_X +94 - 114, 34 + 50 * CharaNumber);
        point[5]= new Point(94, 35 + 50 * CharaNumber);

        // For example, max HP 200 gives 1.19 pixels per point, so 100 HP is a 119-pixel bar.
        HPBar_Division_X = HPBar_X / Chara.Charas[CharaNumber].mMHP;  // HPバーの長さを決める (Max 値のみ使用 : 200 ＝最大HP)
        HPBar_X = HPBar_Division_X * Chara.Charas[CharaNumber].mHP;

        Update();
    }

    public void Re_Set()
    {
        // Rebuilds the full-length corners and the per-point scale from the current max HP, then
        // lets Update cut the bar to the current HP.
        HPBar_X = 238f;

        point[0] = new Point(94, 23 + 50*CharaNumber);
        point[1] = new Point((int)HPBar_X + 94 + 6, 23 + 50 * CharaNumber);
	    point[2] = new Point((int)HPBar_X +94 +3, 27 + 50 * CharaNumber);
        point[3] = new Point((int)HPBar_X +94 - 111, 28 + 50 * CharaNumber);
        point[4] = new Point((int)HPBar_X +94 - 114, 34 + 50 * CharaNumber);
        point[5] = new Point(94, 35 + 50 * CharaNumber);

        HPBar_Division_X = HPBar_X / Chara.Charas[CharaNumber].mMHP;  // HPバーの長さを決める (Max 値のみ使用 : 200 ＝最大HP)
        HPBar_X = HPBar_Division_X * Chara.Charas[CharaNumber].mHP;

        Update();
    }
    public void Update()
    {
        HPBar_X = HPBar_Division_X * Chara.Charas[CharaNumber].mHP;
        // With a 238-pixel full bar, 119 or more (half) is green, above 37.2 is orange, and
        // anything lower is red. For example, max 200 and HP 31 give 36.89, which is red.
        if (HPBar_X >= 119f)
            sbHP = sbGreen;
        else if(HPBar_X > 37.2f)
            sbHP = sbOrange;
        else 
            sbHP = sbRed;
        point[1] = new Point((int)HPBar_X + 74 + 20 + 6, 23 + 50 * CharaNumber);
        point[2] = new Point((int)HPBar_X + 74 + 20 + 3, 28 + 50 * CharaNumber);
        point[3] = new Point(74 + 144 + 3, 28 + 50 * CharaNumber);
        point[4] = new Point(74 + 144 + 0, 34 + 50 * CharaNumber);

        // Below 1.5 pixels, points 3 and 4 join point 5 and points 1 and 2 scale with the length,
        // leaving a sliver at the left edge. Below 124, points 1-3 meet at the bar's end and point
        // 4 sits under it, giving a slanted end. At 124 or more, the lower edge keeps its fixed
        // step at x 221 and 218.
        if (HPBar_X < 1.5f)
        {
            point[1] = new Point((int)(HPBar_X * 4f) + 74+20+1, 23 + 50 * CharaNumber);
            point[2] = new Point(94, 24 + (int)(HPBar_X * 8f) + 50 * CharaNumber);
            point[3] = point[5];
            point[4] = point[5];
        }
        else if (HPBar_X < 124f){
        point[1] = new Point((int)HPBar_X + 74 + 20 + 6, 23 + 50 * CharaNumber);
            point[2] = point[1];
            point[3] = point[1];
            point[4] = new Point((int)HPBar_X + 74 + 20, 34 + 50 * CharaNumber);
        }
    }


    void Bar(Graphics g, int x, int y, string name, int lv)
    {
        // For shorter bars, a single pixel is filled at the end of the lower edge.
        if (HPBar_X < 124f)
        {
            g.FillRectangle(sbHP, (int)HPBar_X + 74 +x, 34 + 50 * CharaNumber, 1, 1);
        }

        // The frame is drawn first, the bar over it, and the text on top.
        g.DrawImage( Flame_BM, x, y);
        g.FillPolygon(sbHP, point, System.Drawing.Drawing2D.FillMode.Alternate);

        string HP = Chara.Charas[CharaNumber].mHP.ToString();
        string SashuuSen = "/";
        string MaxHP = Chara.Charas[CharaNumber].mMHP.ToString();
        string Lv = "Lv:" + lv;

        SizeF s10Name = g.MeasureString(name, f10);
        SizeF s10HP = g.MeasureString(HP, f10);
        SizeF s10SashuuSen = g.MeasureString(SashuuSen, f10);
        SizeF s10MaxHP = g.MeasureString(MaxHP, f10);
        SizeF s10Lv = g.MeasureString(Lv, f10);

        // The name is centered in a 52 px slot. HP and max HP are right-aligned to either side of the
        // slash.
        g.DrawString(name, f10, sbWhite, x + 20 + (26 - s10Name.Width / 2), y + (20 - s10Name.Height / 2));
        // For a plate at x, HP ends at x+245, the slash is centred on x+250, max HP ends at x+286
        // and the level is centred on x+313. All of them are centred vertically on y+41.
        g.DrawString(HP, f10, sbWhite, x + 208 + 37-(int)s10HP.Width, y + 30 + (11 - (int)s10HP.Height / 2));
        g.DrawString(SashuuSen, f10, sbWhite, x + 208 + (42 - s10SashuuSen.Width / 2), y + 30 + (11 - (int)s10SashuuSen.Height / 2));
        g.DrawString(MaxHP, f10, sbWhite, x + 291-5-(int)s10MaxHP.Width, y + 30 + (11 - (int)s10MaxHP.Height / 2));
        g.DrawString(Lv, f10, sbWhite, x + 293 + (20 - (int)s10Lv.Width / 2), y + 30 + (11 - (int)s10Lv.Height / 2));
    }
    public void draw(Graphics g)
    {
        // Plates start at (20, 10) and stack downward 50 pixels per character.
        Bar(g ,20, 10 + 50 * CharaNumber, Chara.Charas[CharaNumber].mName, Chara.Charas[CharaNumber].mLv);
    }
}
// マップ中に使用するコマンドウィンドウ用のクラス
class CommandList
{
    public string Word;  // コマンドの表示
    /// <summary>
    /// KeyDown toggles it with the confirm key and keeps the cursor from moving while it is set.
    /// </summary>
    public bool Choose;  // 選択状態

    public CommandList(string word, bool choose)
    {
        Word = word;
        Choose = choose;

    }
}
