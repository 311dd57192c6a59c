/*
 * Builds a statistics table for the current team: one row per player plus a totals row. onFrame0
 * turns on the loading indicator and calls getEstadisticas. That method uses the stats already
 * stored on Stats.currentTeam, or fetches them from the web service when they are null and parses
 * the response into the team. Either path ends in showData, which clears the loading flag and lays
 * out the rows. On a failed request the error callback only hides the loading indicator, so no
 * rows are drawn.
 */
using UnityEngine;

public class estadisticasGC : newSprite
{
    public estadisticasGC() : base()
    {
        return;
    }

    public void onFrame0()
    {
        // The loading flag goes on before the stats lookup; showData turns it off again, whether
        // the data was cached or fetched.
        mainGC.showLoading = true;
        this.getEstadisticas();
        return;
    }

    void showData()
    {
        mainGC.showLoading = false;
        // Every player row is a new instance of the "datosFila" resource, created as a child of
        // this sprite.
        newCharacterDef rowDef = this.resources.getByName("datosFila");
        // Rows start at y = -212 and step down 32 per player. For example, the third player (index
        // 2) sits at -276, and with 12 players the totals row lands at -212 - 12*32 = -596.
        int posY = -212;
        int index = 0;
        teamDescriptor.playerDescriptor player = null;
        newCharacter row = null;
        playerModelDescriptor? model = null;
        while (index < Stats.currentTeam.players.Length)
        {
            
            player = Stats.currentTeam.players[index];
            row = rowDef.Create(this);
            row.transform.localPosition = new Vector3(13f, (float)posY);
            model = playerModelDescriptor.getByID(player.modelID);
            row.getChildByName("txtNombre").text = model.Value.nick;
            // A player only gets real figures when the stats array exists and its first entry is
            // non-zero. Otherwise every column is filled with zero placeholders in the same
            // formats, so the table keeps its look.
            if (player.stats != null && player.stats[0] != 0f)
            {
                // The text fields do not follow stats index order: txtV3..txtV5 read indices 4, 5
                // and 3, txtV8 reads 11, and txtV12..txtV14 read 14, 13 and 16. Keep this mapping
                // in step with the totals row below.
                row.getChildByName("txtV0").text = player.stats[0].ToString("0");
                row.getChildByName("txtV1").text = player.stats[1].ToString("0");
                row.getChildByName("txtV2").text = player.stats[2].ToString("0");
                // The stored value is a plain percentage number: dividing by 100 cancels the x100
                // applied by the "0%" format. For example, 62 becomes 0.62 and shows as "62%".
                row.getChildByName("txtV3").text = (player.stats[4] / 100f).ToString("0%");
                row.getChildByName("txtV4").text = (player.stats[5] / 100f).ToString("0%");
                row.getChildByName("txtV5").text = (player.stats[3] / 100f).ToString("0%");
                // "0.0" keeps one decimal place, so a stored 12 shows as "12.0".
                row.getChildByName("txtV6").text = player.stats[6].ToString("0.0");
                row.getChildByName("txtV7").text = player.stats[7].ToString("0.0");
                row.getChildByName("txtV8").text = player.stats[11].ToString("0.0");
                row.getChildByName("txtV9").text = player.stats[8].ToString("0.0");
                row.getChildByName("txtV10").text = player.stats[9].ToString("0.0");
                row.getChildByName("txtV11").text = player.stats[10].ToString("0.0");
                row.getChildByName("txtV12").text = player.stats[14].ToString("0.0");
                row.getChildByName("txtV13").text = player.stats[13].ToString("0.0");
                row.getChildByName("txtV14").text = player.stats[16].ToString("0.0");
            }
            else
            {
                row.getChildByName("txtV0").text = "0";
                row.getChildByName("txtV1").text = "0";
                row.getChildByName("txtV2").text = "0";
                row.getChildByName("txtV3").text = "0%";
                row.getChildByName("txtV4").text = "0%";
                row.getChildByName("txtV5").text = "0%";
                row.getChildByName("txtV6").text = "0.0";
                row.getChildByName("txtV7").text = "0.0";
                row.getChildByName("txtV8").text = "0.0";
                row.getChildByName("txtV9").text = "0.0";
                row.getChildByName("txtV10").text = "0.0";
                row.getChildByName("txtV11").text = "0.0";
                row.getChildByName("txtV12").text = "0.0";
                row.getChildByName("txtV13").text = "0.0";
                row.getChildByName("txtV14").text = "0.0";
            }
            posY = posY - 32;
            index++;
        }
        // The totals row is an existing child, not a created instance. It is moved to the y
        // position left after the last player row, so it always follows the table directly.
        row = this.getChildByName("mcTotales");
        // Like the player rows, this sets localPosition.
        row.transform.localPosition = new Vector3(13f, (float)posY);
        // Team totals use the same column-to-index mapping as the player rows, so each total lines
        // up under its column.
        row.getChildByName("txtV0").text = Stats.currentTeam.stats[0].ToString("0");
        row.getChildByName("txtV1").text = Stats.currentTeam.stats[1].ToString("0");
        row.getChildByName("txtV2").text = Stats.currentTeam.stats[2].ToString("0");
        row.getChildByName("txtV3").text = (Stats.currentTeam.stats[4] / 100f).ToString("0%");
        row.getChildByName("txtV4").text = (Stats.currentTeam.stats[5] / 100f).ToString("0%");
        row.getChildByName("txtV5").text = (Stats.currentTeam.stats[3] / 100f).ToString("0%");
        row.getChildByName("txtV6").text = Stats.currentTeam.stats[6].ToString("0.0");
        row.getChildByName("txtV7").text = Stats.currentTeam.stats[7].ToString("0.0");
        row.getChildByName("txtV8").text = Stats.currentTeam.stats[11].ToString("0.0");
        row.getChildByName("txtV9").text = Stats.currentTeam.stats[8].ToString("0.0");
        row.getChildByName("txtV10").text = Stats.currentTeam.stats[9].ToString("0.0");
        row.getChildByName("txtV11").text = Stats.currentTeam.stats[10].ToString("0.0");
        row.getChildByName("txtV12").text = Stats.currentTeam.stats[14].ToString("0.0");
        row.getChildByName("txtV13").text = Stats.currentTeam.stats[13].ToString("0.0");
        row.getChildByName("txtV14").text = Stats.currentTeam.stats[16].ToString("0.0");
        return;
    }

    void getEstadisticas()
    {
        // The window registers itself as the one being shown before any request starts.
        mainGC.showedWindow = this;
        // Team stats are fetched only while they are null; once parsed onto Stats.currentTeam,
        // later openings draw straight from memory.
        if (Stats.currentTeam.stats == null)
        {
            // The request sends the team id as idEquipo. On success the response and the current
            // team go to parseStatsDescriptor, and only then is the table drawn.
            newWSDaemon.callWS("/publicWS/estadisticas.jsp", (_resp) => 
            {
                teamDescriptor.parseStatsDescriptor(_resp, Stats.currentTeam);
                showData();
                return;
            }, (_ret, _msg) => 
            {
                // On failure the loading indicator is hidden and nothing else happens; the table
                // stays empty.
                mainGC.showLoading = false;
                return;
            }, new string[]{"idEquipo", Stats.teamID.ToString()});
            // The early return keeps showData from running before the response arrives; the
            // success callback calls it instead.
            return;
        }
        showData();
        return;
    }
}
