/*
 * Draws the map command window in the top right corner: a panel sized to the list, a highlight
 * behind every entry whose Choose flag is set, each entry's word, and a '>' cursor beside the
 * ComIdx row.
 */
using System.Drawing;

// マップ中に表示するコマンドウィンドウ
class MenuCommand : IDraw
{
    public CommandList[] ComList =
    {
        new CommandList("Items", false),
        new CommandList("Magic", false),
        new CommandList("Equip", false),
        new CommandList("Status", false),
    };
    public int ComIdx = 0;  // カーソルの位置

    SolidBrush sbWindow = new SolidBrush(Color.FromArgb(220, 20, 30, 90));
    SolidBrush sbChoose = new SolidBrush(Color.FromArgb(160, 230, 190, 30));
    Pen pWaku = new Pen(Color.White, 2);
    Font f12 = new Font(FontFamily.GenericSansSerif, 12);

    public void draw(Graphics g)
    {
        int x = Program.WIDTH - 180, y = 20;
        // Height grows by 30 per entry: four entries give 20+120 = 140 pixels, with row i's text
        // at y+14+30*i.
        g.FillRectangle(sbWindow, x, y, 150, 20 + 30 * ComList.Length);
        g.DrawRectangle(pWaku, x, y, 150, 20 + 30 * ComList.Length);
        for (int i = 0; i < ComList.Length; ++i)
        {
            if (ComList[i].Choose)  // 選んでいる項目に色をつける
            {
                g.FillRectangle(sbChoose, x + 8, y + 10 + 30 * i, 134, 28);
            }
            g.DrawString(ComList[i].Word, f12, Brushes.White, x + 36, y + 14 + 30 * i);
        }
        g.DrawString(">", f12, Brushes.White, x + 14, y + 14 + 30 * ComIdx);  // カーソル
    }
}
