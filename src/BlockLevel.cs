using UnityEngine;
using System.Collections;

public class BlockLevel : MonoBehaviour
{

    public static BlockLevel BL;
    public static BlockLevel I;
    /// <summary>
    /// Indexed [x, y] with y 0 as the bottom row, because Start stores XML row y at height - 1 - y.
    /// Rebuilt in every Start.
    /// </summary>
    public static Cell[,] grid;
    /// <summary>
    /// Filled only when the map has a MapBG layer, with the same [x, y] layout as grid.
    /// </summary>
    public static Cell[,] gridBG;
    public static TileInfo[] tileInfo;

    public TextAsset levelString;
    public XMLNode levelXML;
    /// <summary>
    /// Row length that turns a cell (x, y) into the flat tile index y * mapWidth + x. It must be
    /// set before either GetNewMap cell builder runs.
    /// </summary>
    public int mapWidth;
    private XMLNode mapXML;
    public XMLNode mapBGXML;
    private XMLNode gunsXML;

    public Camera camera3D;

    /// <summary>
    /// Subtracted from MapBG gids to get the background tile number, e.g. gid 330 becomes 10.
    /// </summary>
    private int mapBGOffset = 320;

    /// <summary>
    /// Name of a component type taken from the map's script property. When it is set, Start adds
    /// that component instead of running the intro flight.
    /// </summary>
    private string levelScript;

    public static DECO_TYPE decoType = DECO_TYPE.WOODLAND;


    /// <summary>
    /// Holds the named MapInfo objects other than GOAL. Start recreates it empty for every level.
    /// </summary>
    public static System.Collections.Generic.List<LevelObject> levelObjects;


    /// <summary>
    /// Target camera position for the intro flight. Awake sets the 16:9 default and Start may
    /// replace it by screen ratio or platform.
    /// </summary>
    public static Vector3 cameraPos;
    public static float camSize;
    public static Vector2 itemOffset;

    /// <summary>
    /// Copy of the fog density handed to RenderSettings in Start, already scaled by 0.01.
    /// </summary>
    public static float fogDensity;

    public static Cell GetCell(int x, int y)
    {
        // No bounds check: x and y must lie inside the grid built in Start, with y counted from
        // the bottom row.
        return grid[x, y];
    }

    public static Cell GetBGCell(int x, int y)
    {
        return gridBG[x, y];
    }

    public static TileInfo GetTypeInfo(int tileID)
    {
        // A map gid is one above the tileset @id used as the storage index, so gid 5 reads the
        // entry stored for @id 4.
        return tileInfo[tileID - 1];
    }

    public static BLOCK_TYPE GetBlockType(GameObject go)
    {
        return GetBlockType(go, 0, 0);
    }

    public static BLOCK_TYPE GetBlockType(GameObject go, int offsetX, int offsetY)
    {
        // The object must carry a Block component. The offsets pick a neighbouring cell relative
        // to the block's own grid position.
        Block block = go.GetComponent<Block>();
        return grid[block.GetGX() + offsetX, block.GetGY() + offsetY].type;
    }

    // PARSE XML FILES

    public static void InitTileInfos()
    {
        // Reads Maps/tiles and fills tileInfo. Each tile's properties are read by position 0 to
        // 10, not by name, so the tiles file must list them in exactly that order, and every @id
        // must be below 256 to fit the array.
        TextAsset tilesInfoText = (TextAsset)Resources.Load("Maps/tiles", typeof(TextAsset));
        XMLParser xmlParser = new XMLParser();
        XMLNode tilesXML = xmlParser.Parse(tilesInfoText.text);
        int numTiles = tilesXML.GetNodeList("tileset>0>tile").Count;
        // A fresh array replaces any earlier one on each call, so tile data is reloaded for every
        // level.
        BlockLevel.tileInfo = new TileInfo[256];

        for (int i = 0; i < numTiles; i++)
        {
            // The @id attribute decides the slot, so tiles may appear in any order in the file.
            int id = int.Parse(tilesXML.GetValue("tileset>0>tile>" + i + ">@id"));

            BlockLevel.tileInfo[id] = new TileInfo()
            {
                name = tilesXML.GetValue("tileset>0>tile>" + i + ">@comment"),
                allowBottomTopping = tilesXML.GetValue("tileset>0>tile>" + i + ">properties>0>property>0>@value") == "1",
                deco = int.Parse(tilesXML.GetValue("tileset>0>tile>" + i + ">properties>0>property>1>@value")),
                hp = int.Parse(tilesXML.GetValue("tileset>0>tile>" + i + ">properties>0>property>2>@value")),
                shade = int.Parse(tilesXML.GetValue("tileset>0>tile>" + i + ">properties>0>property>3>@value")),
                topping = tilesXML.GetValue("tileset>0>tile>" + i + ">properties>0>property>4>@value") == "1",
                type = (BLOCK_TYPE)int.Parse(tilesXML.GetValue("tileset>0>tile>" + i + ">properties>0>property>5>@value")),
                variations = int.Parse(tilesXML.GetValue("tileset>0>tile>" + i + ">properties>0>property>6>@value")),
                colVar1 = SpriteUtils.HexToColor(tilesXML.GetValue("tileset>0>tile>" + i + ">properties>0>property>7>@value"), 1f),
                colVar2 = SpriteUtils.HexToColor(tilesXML.GetValue("tileset>0>tile>" + i + ">properties>0>property>8>@value"), 1f),
                colVar3 = SpriteUtils.HexToColor(tilesXML.GetValue("tileset>0>tile>" + i + ">properties>0>property>9>@value"), 1f),
                trans = (RENDER_MODE)int.Parse(tilesXML.GetValue("tileset>0>tile>" + i + ">properties>0>property>10>@value"))
            };
        }
    }

    private XMLNode GetLayer(string id)
    {
        // Linear search of the map's layer elements by @name. The first match wins, and null means
        // no such layer, which Start treats as having no background for MapBG.
        int numLayers = levelXML.GetNodeList("map>0>layer").Count;
        for (int i = 0; i < numLayers; i++)
        {
            if (levelXML.GetValue("map>0>layer>" + i + ">@name") == id)
            {
                return levelXML.GetNode("map>0>layer>" + i);
            }
        }
        return null;
    }

    private XMLNode GetNode(string id)
    {
        // Same search as GetLayer but over objectgroup elements. Returns null when the group is
        // absent.
        int numLayers = levelXML.GetNodeList("map>0>objectgroup").Count;
        for (int i = 0; i < numLayers; i++)
        {
            if (levelXML.GetValue("map>0>objectgroup>" + i + ">@name") == id)
            {
                return levelXML.GetNode("map>0>objectgroup>" + i);
            }
        }
        return null;
    }

    private Cell GetNewMapCellAt(int x, int y)
    {

        Cell cell = new Cell();
        // Tiles are listed row by row from the top, so cell (3, 2) on a 40-wide map is entry 2 *
        // 40 + 3 = 83.
        int tileID = int.Parse(mapXML.GetValue("data>0>tile>" + (y * mapWidth + x) + ">@gid"));

        BLOCK_TYPE type = BLOCK_TYPE.NONE;
        int finalID = -1;

        // Gids 256 to 320 are items, stored relative to 256, e.g. gid 260 becomes item 4. This
        // check runs first, so those gids never reach tileInfo.
        if (tileID >= 256 && tileID <= 320)
        {
            finalID = tileID - 256;
            type = BLOCK_TYPE.ITEM;

        }

        else if (tileID > 0)
        {
            // Ordinary tiles keep the gid as tileID and take their block type from the tile
            // definition one below it.
            finalID = tileID;
            type = tileInfo[tileID - 1].type;

        }



        // Gid 0 leaves an empty NONE cell with tileID -1, which Start later offers to guns.
        cell.tileID = finalID;
        cell.type = type;

        return cell;
    }

    private Cell GetNewMapBGCellAt(int x, int y)
    {
        Cell cell = new Cell();
        int tileID = int.Parse(mapBGXML.GetValue("data>0>tile>" + (y * mapWidth + x) + ">@gid"));

        BLOCK_TYPE type = BLOCK_TYPE.NONE;
        int finalID = -1;

        // Any non-zero gid becomes a FLOAT cell. Empty background positions stay NONE with tileID
        // -1.
        if (tileID > 0)
        {
            finalID = tileID - mapBGOffset;
            type = BLOCK_TYPE.FLOAT;
        }

        cell.tileID = finalID;
        cell.type = type;
        return cell;
    }

    private Cell GetNewGunCellAt(int x, int y)
    {
        Cell cell = null;
        // Scans every gun object on each call. The loop has no break, so if two guns round to the
        // same cell, the last one in the list wins.
        for (int i = 0, n = gunsXML.GetNodeList("object").Count; i < n; i++)
        {
            // Pixel coordinates are divided by PIXEL_SIZE and rounded to the nearest cell. The y
            // value is also moved up one row, so a y of exactly 3 cells lands in row 2. Both
            // values stay in XML row order, with the top row as 0.
            int gunX = (int)Mathf.Round(float.Parse(gunsXML.GetValue("object>" + i + ">@x")) / Block.PIXEL_SIZE);
            int gunY = (int)Mathf.Round(float.Parse(gunsXML.GetValue("object>" + i + ">@y")) / Block.PIXEL_SIZE - 1);
            if (x == gunX && y == gunY)
            {
                int tileID = int.Parse(gunsXML.GetValue("object>" + i + ">@gid"));
                cell = new Cell();
                cell.type = BLOCK_TYPE.GUN;
                cell.gunInitObj = new GunInitObj();
                // Without a name attribute, the label keeps whatever value GunInitObj starts with.
                if (gunsXML.GetValue("object>" + i + ">@name") != null)
                {
                    cell.gunInitObj.label = gunsXML.GetValue("object>" + i + ">@name");
                }

                // Gids not listed here leave charType at its initial value.
                switch (tileID)
                {
                    case 13: cell.gunInitObj.charType = CHAR_TYPE.GUNCHAR; break; //gun
                    case 16: cell.gunInitObj.charType = CHAR_TYPE.GUNDIAN; break; //diller
                    case 48: cell.gunInitObj.charType = CHAR_TYPE.DRONE; break;   //drone
                    case 64: cell.gunInitObj.charType = CHAR_TYPE.WUTZI; break;   //wutzi
                    case 80: cell.gunInitObj.charType = CHAR_TYPE.CLEANBOT; break;   //cleanbot

                }

                for (int j = 0, o = gunsXML.GetNodeList("object>" + i + ">properties>0>property").Count; j < o; j++)
                {
                    string value = gunsXML.GetValue("object>" + i + ">properties>0>property>" + j + ">@value");
                    string prop = gunsXML.GetValue("object>" + i + ">properties>0>property>" + j + ">@name");
                    switch (prop)
                    {
                        // prison and holdOnActivation are flags: their presence sets true whatever
                        // the value text says.
                        case "prison": cell.gunInitObj.inPrison = true; break;
                        // hp and power are stored one above the map value, e.g. hp 2 gives 3.
                        case "hp": cell.gunInitObj.hp = 1 + int.Parse(value); break;
                        case "power": cell.gunInitObj.power = 1 + int.Parse(value); break;
                        case "range": cell.gunInitObj.fireRange = int.Parse(value); break;
                        case "angle":
                            // An angle is either a start,end pair, such as 30,90 giving 30 and 90,
                            // or a single number used for both ends.
                            if (value.IndexOf(',') != -1)
                            {
                                cell.gunInitObj.angleStart = int.Parse(value.Split(',')[0]);
                                cell.gunInitObj.angleEnd = int.Parse(value.Split(',')[1]);
                            }
                            else
                            {
                                cell.gunInitObj.angleStart = int.Parse(value);
                                cell.gunInitObj.angleEnd = int.Parse(value);
                            }
                            break;
                        case "loot": cell.gunInitObj.loot = int.Parse(value); break;
                        case "holdOnActivation": cell.gunInitObj.holdOnActivation = true; break;
                        // subType must match a CHAR_SUBTYPE member name exactly, or Enum.Parse
                        // throws.
                        case "subType": cell.gunInitObj.charSubType = (CHAR_SUBTYPE)System.Enum.Parse(typeof(CHAR_SUBTYPE), value); break;

                    }
                }

            }
        }


        // Null when no gun object sits on this cell.
        return cell;
    }

    private void AddBackstage(string id, int gridHeight)
    {
        XMLNode layersXML = GetNode(id);
        // The Background group's image gids start at 328 and the Foreground group's at 320. A
        // cloud's frame is its gid minus that base, e.g. gid 330 gives frame 2 in the background
        // and frame 10 in the foreground.
        int firstImgID = 328;
        if (id == "Foreground")
        {
            firstImgID = 320;
        }


        if (layersXML.GetNodeList("object") != null)
        {
            // Only objects typed Cloud or Sun are used; any other type is skipped.
            for (int i = 0, n = layersXML.GetNodeList("object").Count; i < n; i++)
            {
                if (layersXML.GetValue("object>" + i + ">@type") == "Cloud")
                {
                    GameObject cloud = (GameObject)Instantiate(Resources.Load("Cloud"));
                    cloud.transform.parent = this.transform;

                    // Defaults used when the cloud has no matching property: depth 3, no
                    // horizontal shift, 4 units up.
                    float z = 3;
                    float xOffset = 0.0f;
                    float yOffset = 4.0f;

                    for (int j = 0, o = layersXML.GetNodeList("object>" + i + ">properties>0>property").Count; j < o; j++)
                    {
                        switch (layersXML.GetValue("object>" + i + ">properties>0>property>" + j + ">@name"))
                        {
                            case "z": z = float.Parse(layersXML.GetValue("object>" + i + ">properties>0>property>" + j + ">@value")); break;
                            case "xOffset": xOffset = float.Parse(layersXML.GetValue("object>" + i + ">properties>0>property>" + j + ">@value")); break;
                            // yOffset adds to the default 4 rather than replacing it, unlike the
                            // sun's yOffset.
                            case "yOffset": yOffset += float.Parse(layersXML.GetValue("object>" + i + ">properties>0>property>" + j + ">@value")); break;
                            // Scrolling starts as soon as the property is read, before the cloud
                            // is positioned.
                            case "scroll": cloud.GetComponent<Cloud>().StartScrolling(float.Parse(layersXML.GetValue("object>" + i + ">properties>0>property>" + j + ">@value"))); break;
                        }
                    }

                    // Foreground clouds always sit 7.6 above their anchor, which discards the
                    // default and any yOffset property.
                    if (id == "Foreground")
                    {
                        yOffset = 7.6f;
                    }

                    // PIXEL_SIZE divides integer pixels here, so positions are cut down to whole
                    // cells before the offsets are added. Subtracting from gridHeight flips the
                    // XML y so the map's top is highest in the world.
                    cloud.transform.position = new Vector3(int.Parse(layersXML.GetValue("object>" + i + ">@x")) / Block.PIXEL_SIZE + xOffset,
                                                                gridHeight - int.Parse(layersXML.GetValue("object>" + i + ">@y")) / Block.PIXEL_SIZE + yOffset, z);
                    cloud.GetComponent<Cloud>().frame = int.Parse(layersXML.GetValue("object>" + i + ">@gid")) - firstImgID;
                }
                else if (layersXML.GetValue("object>" + i + ">@type") == "Sun")
                {
                    GameObject sunGO = (GameObject)Instantiate(Resources.Load(GunUtils.PATH + "Sun"));
                    sunGO.transform.parent = this.transform;
                    int numProps = layersXML.GetNodeList("object>" + i + ">properties>0>property").Count;
                    // Sun defaults are depth 20 and no offsets.
                    float z = 20;
                    float xOffset = 0.0f;
                    float yOffset = 0.0f;
                    for (int j = 0; j < numProps; j++)
                    {
                        switch (layersXML.GetValue("object>" + i + ">properties>0>property>" + j + ">@name"))
                        {
                            case "z":
                                z = float.Parse(layersXML.GetValue("object>" + i + ">properties>0>property>" + j + ">@value"));
                                break;
                            case "xOffset":
                                xOffset = float.Parse(layersXML.GetValue("object>" + i + ">properties>0>property>" + j + ">@value"));
                                break;
                            case "yOffset":
                                yOffset = float.Parse(layersXML.GetValue("object>" + i + ">properties>0>property>" + j + ">@value"));
                                break;
                            case "eyeposZ":
                                sunGO.GetComponent<Sun>().eyeposZ = float.Parse(layersXML.GetValue("object>" + i + ">properties>0>property>" + j + ">@value"));
                                break;
                            case "lookAt":
                                // lookAt must name a Sun.EYEPOS member.
                                sunGO.GetComponent<Sun>().mainEyeDir = (Sun.EYEPOS)System.Enum.Parse(typeof(Sun.EYEPOS), layersXML.GetValue("object>" + i + ">properties>0>property>" + j + ">@value"));
                                break;
                        }
                    }
                    // The sun is scaled evenly to its object width in whole cells, e.g. a width of
                    // 4 cells gives scale (4, 4, 1). Its height attribute is not used.
                    int width = int.Parse(layersXML.GetValue("object>" + i + ">@width")) / Block.PIXEL_SIZE;
                    sunGO.transform.localScale = new Vector3(width, width, 1);

                    sunGO.transform.position = new Vector3(int.Parse(layersXML.GetValue("object>" + i + ">@x")) / Block.PIXEL_SIZE + xOffset,
                                                                gridHeight - int.Parse(layersXML.GetValue("object>" + i + ">@y")) / Block.PIXEL_SIZE + yOffset, z);
                }

            }

        }
    }

    



    public IEnumerator ShowIntroFly(Vector3 pos)
    {

        float t = 0.0f;
        // Moves the main camera from where it stands to pos with SmoothStep easing, then calls
        // StartLevel.
        Vector3 posStart = Camera.main.transform.position;
        Vector3 posEnd = pos;

        while (t <= 1.0)
        {
            // At normal speed t runs from 0 to 1 in 3 seconds. Holding Action adds 1/3.5 per
            // second, so the flight takes about 1.6 seconds.
            t += Time.deltaTime / 3;
            if (Input.GetButton("Action")) t += (Time.deltaTime / 3.5f);

            // Once past halfway, StartIntro is called on every remaining frame, not just once.
            if (t > 0.5)
            {
                GameSim.I.StartIntro();
            }

            // SmoothStep clamps t, so the last frame, where t passes 1, places the camera exactly
            // on posEnd.
            float delta = Mathf.SmoothStep(0f, 1f, t);

            Camera.main.transform.position = Vector3.Lerp(posStart, posEnd, delta);

            yield return null;
        }
        StartLevel();
    }

    public void StartLevel()
    {
        // Plays the current map's music, enables the item bars and starts the simulation. The
        // intro flight calls this when it ends.
        SoundManager.I.PlayMusic(GameManager.GetCurrentMapInfo().musicID);
        ItemBar.ActivateItembars();
        GameSim.I.StartLevel();
    }


    void Awake()
    {
        BL = this;
        I = this;


        // The map text asset is named after the current map under Resources/Maps, and Start parses
        // it.
        levelString = (TextAsset)Resources.Load("Maps/" + GameManager.GetCurrentMapInfo().name, typeof(TextAsset));

        levelScript = null;

        camera3D = GameObject.Find("Camera3D").camera;
        // These static lists and the Trajectory lock outlive a scene, so they are reset here
        // before the new level adds to them.
        GuiSpeechBubble.list = new System.Collections.Generic.List<GameObject>();
        Item.items = new System.Collections.Generic.List<GameObject>();
        Trajectory.locked = false;

        Camera.main.transparencySortMode = TransparencySortMode.Orthographic;

        // 16:9 defaults. Start repeats them for R_16x9 and changes them for other ratios.
        camSize = 11.25f;
        cameraPos = new Vector3(21.01f, 13.23f, -19.40789f);
        itemOffset = new Vector2(11.6f, 21.3f);
    }



    // Use this for initialization
    void Start()
    {
        // Starts at 40x23. The ratio branches below narrow the field, and 3:2 keeps the camSize
        // set in Awake.
        BlockField.SetGridDim(40, 23);
        if (GameManager.I.ratio == RATIO.R_4x3)
        {
            BlockField.SetGridDim(30, 23);
            camSize = 11.256f;
            cameraPos = new Vector3(16.02f, 13.23f, -19.42587f);
        }

        if (GameManager.I.ratio == RATIO.R_3x2)
        {
            BlockField.SetGridDim(34, 23);
            cameraPos = new Vector3(17.82446f, 13.19f, -19.41352f);
        }

        if (GameManager.I.ratio == RATIO.R_16x10)
        {
            BlockField.SetGridDim(36, 23);
            cameraPos = new Vector3(19.015f, 13.23f, -19.40757f);
            camSize = 11.254f;
        }

        if (GameManager.I.ratio == RATIO.R_16x9)
        {
            BlockField.SetGridDim(40, 23);
            cameraPos = new Vector3(21.01f, 13.23f, -19.40789f);
            camSize = 11.25f;
        }

        // Runs after the ratio checks, so on PS Vita the smaller 30x19 field and its camera always
        // win.
        if (GameManager.I.platform == PLATFORM.PS_VITA)
        {
            BlockField.SetGridDim(30, 19);
            Toplimit.ypos = 0.24f;
            ItemBar.YPOS = 212.6033f;
            Vector3 p = Crosshair.I.transform.position;
            p.y = 237.0f;
            Crosshair.I.transform.position = p;

            print("VITA");
            cameraPos = new Vector3(16.02f, 10.49f, -19.64800f);
            camSize = 8.505f;
        }

        Camera.main.orthographicSize = camSize;
        CameraFade.StartAlphaFade(Color.black, true, 2, 0);
        
        RenderSettings.fogColor = GameManager.GetCurrentTheme().fog;
        // The theme gives fog density in hundredths, e.g. 5 becomes 0.05. The result also goes
        // into the static fogDensity.
        RenderSettings.fogDensity =  fogDensity = GameManager.GetCurrentTheme().fogDensity * 0.01f;


        // Scene objects that belong to other themes are removed by name.
        if (GameManager.GetCurrentMapInfo().themeID != THEME_ID.DeepSpace)
        {
            Destroy(GameObject.Find("Starfield"));
        }

        if (GameManager.GetCurrentMapInfo().themeID != THEME_ID.DeepSpace)
        {
            Destroy(GameObject.Find("StarsAni"));
            Destroy(GameObject.Find("Spaceship"));
        }

        if (GameManager.I.currentMap != MAP_ID.GRASSLAND)
        {
            Destroy(GameObject.Find("EngineSound"));
        }




        // Tile definitions must be loaded before the grid is built, since GetNewMapCellAt reads
        // tileInfo.
        InitTileInfos();



        XMLParser xmlParser = new XMLParser();

        levelXML = xmlParser.Parse(levelString.text);
        for (int i = 0, n = levelXML.GetNodeList("map>0>properties>0>property").Count; i < n; i++)
        {
            string prop = levelXML.GetValue("map>0>properties>0>property>" + i + ">@name");
            string value = levelXML.GetValue("map>0>properties>0>property>" + i + ">@value");
            switch (prop)
            {
                case "decoType": decoType = (DECO_TYPE)(int.Parse(value)); break;
                // TryParse writes straight into the GameSim fields. On bad text it sets them to 0
                // rather than keeping the old value.
                case "numMovesPerRound": int.TryParse(value, out GameSim.I.numMovesPerRound); break;
                case "numBlocksPerRound": int.TryParse(value, out GameSim.I.numBlocksPerRound); break;
                case "yMove": float.TryParse(value, out GameSim.I.movingDir.y); break;
                case "droptiles":
                    // droptiles is a comma-separated list of tileset ids, each raised by one to
                    // gid form, e.g. 0,3,7 becomes 1,4,8.
                    string[] ds = value.Split(char.Parse(","));
                    BlockField.DROPPING_TILES = new int[ds.Length];
                    for (int j = 0; j < ds.Length; j++)
                        BlockField.DROPPING_TILES[j] = int.Parse(ds[j]) + 1;
                    break;
                case "script": levelScript = value;
                    break;
            }
        }

        // mapWidth must be set before the cell builders run, because they use it for flat
        // indexing.
        mapWidth = int.Parse(levelXML.GetValue("map>0>@width"));
        int width = int.Parse(levelXML.GetValue("map>0>@width"));
        int height = int.Parse(levelXML.GetValue("map>0>@height"));
        mapXML = GetLayer("Map");
        mapBGXML = GetLayer("MapBG");
        gunsXML = GetNode("Guns");

        grid = new Cell[width, height];



        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                Cell cell = GetNewMapCellAt(x, y);

                // XML row y goes to grid row height - 1 - y, e.g. on a 23-high map the top row 0
                // lands at 22.
                grid[x, height - 1 - y] = cell;

                // Guns are placed only in empty cells, so a gun object on a solid or item tile is
                // ignored. GetNewGunCellAt still takes the XML row y here.
                if (grid[x, height - 1 - y].type == BLOCK_TYPE.NONE)
                {
                    if (GetNewGunCellAt(x, y) != null)
                    {
                        grid[x, height - 1 - y] = GetNewGunCellAt(x, y);
                    }
                }

            }

        }

        // Without a MapBG layer, gridBG is not rebuilt.
        if (mapBGXML != null)
        {
            gridBG = new Cell[width, height];
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {

                    gridBG[x, height - 1 - y] = GetNewMapBGCellAt(x, y);
                }
            }
        }


        levelObjects = new System.Collections.Generic.List<LevelObject>();
        if (GetNode("MapInfo") != null)
        {
            XMLNode mapInfos = GetNode("MapInfo");


            for (int i = 0, n = mapInfos.GetNodeList("object").Count; i < n; i++)
            {
                // MapInfo positions round to cells without the one-row shift used for guns.
                int arrayX = (int)Mathf.Round(float.Parse(mapInfos.GetValue("object>" + i + ">@x")) / Block.PIXEL_SIZE);
                int arrayY = (int)Mathf.Round(float.Parse(mapInfos.GetValue("object>" + i + ">@y")) / Block.PIXEL_SIZE);

                // There are three kinds of object: GOAL attaches goal settings to its cell, other
                // named objects become LevelObjects, and unnamed ones carry block settings for
                // their cell.
                if (mapInfos.GetValue("object>" + i + ">@name") == "GOAL")
                {
                    Cell cell = grid[arrayX, height - 1 - arrayY];
                    cell.itemInitObj = new ItemInitObj();
                    for (int j = 0, o = mapInfos.GetNodeList("object>" + i + ">properties>0>property").Count; j < o; j++)
                    {
                        string value = mapInfos.GetValue("object>" + i + ">properties>0>property>" + j + ">@value");
                        string prop = mapInfos.GetValue("object>" + i + ">properties>0>property>" + j + ">@name");
                        switch (prop)
                        {
                            // goalType must match a GOAL_TYPE member name.
                            case "goalType": cell.itemInitObj.goalType = (GOAL_TYPE)System.Enum.Parse(typeof(GOAL_TYPE), value); break;
                        }
                    }
                }
                else if (mapInfos.GetValue("object>" + i + ">@name") != null)
                {
                    LevelObject levelObj = new LevelObject();
                    levelObj.name = mapInfos.GetValue("object>" + i + ">@name");
                    // Position uses the flipped grid row. Size is width and height in cells,
                    // divided as floats, so it is not rounded.
                    levelObj.pos = new Vector2(arrayX, height - 1 - arrayY);
                    levelObj.size = new Vector2((float.Parse(mapInfos.GetValue("object>" + i + ">@width")) / Block.PIXEL_SIZE), (float.Parse(mapInfos.GetValue("object>" + i + ">@height")) / Block.PIXEL_SIZE));
                    // Only shipFront and shipLight get a layer flag and an atlas. Other names are
                    // added with those left at their defaults.
                    switch (mapInfos.GetValue("object>" + i + ">@name"))
                    {
                        case "shipFront":
                            levelObj.isFG = true;
                            levelObj.atlasID = ATLAS_ID.SHIP_FRONT;
                            break;

                        case "shipLight":
                            levelObj.isBG = true;
                            levelObj.atlasID = ATLAS_ID.SPACESHIP_LIGHT;
                            break;

                    }


                    levelObjects.Add(levelObj);
                }
                else
                {
                    // Unnamed objects change the cell already built from the Map layer. Its
                    // blockInitObj is replaced each time, so only the last such object on a cell
                    // counts.
                    Cell cell = grid[arrayX, height - 1 - arrayY];
                    cell.blockInitObj = new BlockInitObj();
                    for (int j = 0, o = mapInfos.GetNodeList("object>" + i + ">properties>0>property").Count; j < o; j++)
                    {
                        string value = mapInfos.GetValue("object>" + i + ">properties>0>property>" + j + ">@value");
                        string prop = mapInfos.GetValue("object>" + i + ">properties>0>property>" + j + ">@name");
                        switch (prop)
                        {
                            case "topDeco": cell.blockInitObj.topDeco = int.Parse(value); break;
                            case "bottomDeco": cell.blockInitObj.bottomDeco = int.Parse(value); break;
                            case "damage": cell.blockInitObj.damage = int.Parse(value); break;
                            case "blockType": cell.blockInitObj.blockType = (BLOCK_TYPE)int.Parse(value); break;
                            case "hp": cell.blockInitObj.hp = int.Parse(value); break;
                            case "animal":
                                cell.blockInitObj.animal.id = value;
                                break;
                            case "animalDir": cell.blockInitObj.animal.dir = int.Parse(value); break;
                            case "animalXOffset": cell.blockInitObj.animal.xOffset = int.Parse(value); break;
                            case "animalYOffset": cell.blockInitObj.animal.yOffset = int.Parse(value); break;
                            // isFG is set by presence, whatever its value.
                            case "isFG": cell.blockInitObj.isFG = true; break;
                        }
                    }

                }

            }
        }


        // Runs after the grid exists, and height flips object y the same way as the grid. Both
        // groups must exist, because the GetNode result is used without a null check.
        AddBackstage("Background", height);
        AddBackstage("Foreground", height);

        // InitLevel runs only after grid, gridBG, levelObjects and the backstage objects are in
        // place.
        GameSim.I.InitLevel();
        MsgUtils.I.LoadLevel(GameManager.GetCurrentMapInfo().name);



        // With a script property, the named component is added, and no intro flight or StartLevel
        // call happens here.
        if (levelScript != null)
        {
            this.gameObject.AddComponent(levelScript);

        }
        else {
            // Fixed flight start. When movingDir.y is 1, it begins 20 units higher.
            Vector3 pos = new Vector3(45.44216f, 12.15791f, -33.20828f);
            if (GameSim.I.movingDir.y == 1) { pos.y += 20; }
            // The flight starts at pos and ends at cameraPos.
            Camera.main.transform.position = pos;
            StartCoroutine(ShowIntroFly(cameraPos));

        }
    }

}
