/*
 * Builds a level from a text resource by scanning it line by line with substring tests rather than
 * a JSON parser. A line naming a section (elements, enemies, units, hills, slingshot) sets
 * searchMode. The lines that follow fill the shared fields type, subType, helmet, position and
 * rotation, and a line containing a closing brace instantiates one object from the matching
 * factory under PhysicObjects. Enemies and player units are also passed to the
 * SlingshotController, and the slingshot section moves the slingshot vertically.
 */
using UnityEngine;
using AssemblyCSharp;
using System.Globalization;

public class LevelLoader : MonoBehaviour
{
    /// <summary>
    /// File coordinates are divided by these to get world units, before the fixed offsets added at
    /// instantiation.
    /// </summary>
    private const float normalizeX = 167.547f;
    private const float normalizeY = 179.75468f;

    ElementsFactory elementsFactory;
    HillsFactory hillsFactory;
    EnemysFactory enemysFactory;
    UnitsFactory unitsFactory;

    GameObject physicObjects;
    GameObject slingshotObject;

    /// <summary>
    /// Ids for searchMode, one per file section; the value only selects which branch of LoadLevel
    /// parses each line.
    /// </summary>
    int SEARCH_ELEMENT = 0;
    int SEARCH_HILL = 1;
    int SEARCH_ENEMIES = 2;
    int SEARCH_UNITS = 3;
    int SEARCH_SLINGSHOT = 4;

    /// <summary>
    /// Parse state shared across lines and never reset by LoadLevel, so a record that omits a field
    /// reuses the previous record's value, even one from an earlier load.
    /// </summary>
    int type = 0;
    int subType = 0;
    int helmet = 0;

    float positionX = 0.0f;
    float positionY = 0.0f;
    float rotationZ = 0.0f;

    /// <summary>
    /// Starts as SEARCH_ELEMENT and keeps the last section of a previous load until a new header
    /// line is seen.
    /// </summary>
    int searchMode = 0;

    // Use this for initialization
    void Start()
    {
        // All four factories live on the GameController object, and LoadLevel dereferences them,
        // so this lookup has to happen before the first load.
        elementsFactory = GameObject.Find ("GameController").GetComponent<ElementsFactory> ();
        hillsFactory = GameObject.Find ("GameController").GetComponent<HillsFactory> ();
        enemysFactory = GameObject.Find ("GameController").GetComponent<EnemysFactory> ();
        unitsFactory = GameObject.Find ("GameController").GetComponent<UnitsFactory> ();

        physicObjects = GameObject.Find ("PhysicObjects");
        slingshotObject = GameObject.Find ("Slingshot");

        // The level index wraps modulo AppModel.LEVEL_COUNT, so a current level past the last one
        // maps back into range.
        LoadLevel (AppModel.GetInstance().GetCurrentStage(), AppModel.GetInstance().GetCurrentLevel() % AppModel.LEVEL_COUNT);

        // The game state is set only after every object has been placed.
        GameController.currentState = GameController.GameState.eMoveToSlingshot;
    }

    public void LoadLevel() {
        LoadLevel (AppModel.GetInstance().GetCurrentStage(), AppModel.GetInstance().GetCurrentLevel() % AppModel.LEVEL_COUNT);
    }
    public void ReloadLevel() {
        LoadLevel (AppModel.GetInstance().GetCurrentStage(), AppModel.GetInstance().GetCurrentLevel() % AppModel.LEVEL_COUNT);
        // Unlike LoadLevel(), a reload also shows the UI camera through the GameController on this
        // same object.
        gameObject.GetComponent<GameController> ().ShowUICamera ();
    }

    public void LoadLevel(int location, int level)
    {
        // A full garbage collection is forced, and firstShot is stored as "false", before each
        // level is read.
        System.GC.Collect ();
        PlayerPrefs.SetString ("firstShot", "false");
        // Location and level are zero-based here but one-based in the resource name: location 0,
        // level 0 loads Level/level_1_1. A missing resource leaves asset null and the next line
        // throws.
        TextAsset asset = Resources.Load("Level/level_" + (location + 1) + "_" + (level + 1)) as TextAsset;

        // The split is on newline only, so any carriage return stays at the end of each line; the
        // substring tests and the digit filter ignore it.
        string[] lines = asset.text.Split('\n');

        // Header tests run first on every line, so a line containing one of the five section words
        // switches mode before it is parsed, and the first match in this order wins.
        foreach(string line in lines) {
            if(line.Contains("elements")) {
                searchMode = SEARCH_ELEMENT;
            } else if(line.Contains("enemies")) {
                searchMode = SEARCH_ENEMIES;
            } else if(line.Contains("units")) {
                searchMode = SEARCH_UNITS;
            } else if(line.Contains("hills")) {
                searchMode = SEARCH_HILL;
            } else if(line.Contains("slingshot")) {
                searchMode = SEARCH_SLINGSHOT;
            }
            if(searchMode == SEARCH_ELEMENT) {
                // The material is found by word anywhere on the line; a line naming none keeps the
                // previous type.
                if(line.Contains("stone")) {
                    type = ElementsFactory.STONE;
                } else if(line.Contains("glass")) {
                    type = ElementsFactory.GLASS;
                } else if(line.Contains("wood")) {
                    type = ElementsFactory.WOOD;
                } 
                // The trailing space keeps Type":1 from matching the start of Type":10 through
                // Type":16; a value not followed by a space is never recognised, and subType keeps
                // its old value.
                if(line.Contains("Type\":0 ")) {
                    subType = 0;
                } else if(line.Contains("Type\":1 ")) {
                    subType = 1;
                } else if(line.Contains("Type\":2 ")) {
                    subType = 2;
                } else if(line.Contains("Type\":3 ")) {
                    subType = 3;
                } else if(line.Contains("Type\":4 ")) {
                    subType = 4;
                } else if(line.Contains("Type\":5 ")) {
                    subType = 5;
                } else if(line.Contains("Type\":6 ")) {
                    subType = 6;
                } else if(line.Contains("Type\":7 ")) {
                    subType = 7;
                } else if(line.Contains("Type\":8 ")) {
                    subType = 8;
                } else if(line.Contains("Type\":9 ")) {
                    subType = 9;
                } else if(line.Contains("Type\":10 ")) {
                    subType = 10;
                } else if(line.Contains("Type\":11 ")) {
                    subType = 11;
                } else if(line.Contains("Type\":12 ")) {
                    subType = 12;
                } else if(line.Contains("Type\":13 ")) {
                    subType = 13;
                } else if(line.Contains("Type\":14 ")) {
                    subType = 14;
                } else if(line.Contains("Type\":15 ")) {
                    subType = 15;
                } else if(line.Contains("Type\":16 ")) {
                    subType = 16;
                }

                // Only the first two comma-separated pieces are read, as x then y.
                if(line.Contains("position\":[")) {
                    string[] items = line.Split(',');
                    // Example: "position":[335.094, 179.75468] splits into "position":[335.094 and
                    // 179.75468]. The digit filter leaves 335.094 and 179.75468, which divide to
                    // 2.0 and 1.0 and are later placed at x 0.5, y -2.93.
                    positionX = (float)System.Convert.ToDouble(parsePositionString(items[0]), CultureInfo.InvariantCulture) / LevelLoader.normalizeX;
                    positionY = (float)System.Convert.ToDouble(parsePositionString(items[1]), CultureInfo.InvariantCulture) / LevelLoader.normalizeY;
                }

                if(line.Contains("rotation\":")) {
                    // The whole line goes through the digit filter, so only the value may contain
                    // digits, dots or minus signs; "rotation":91.2 yields 91.2.
                    rotationZ = (float)System.Convert.ToDouble(parsePositionString(line), CultureInfo.InvariantCulture);
                    // Angles within a few degrees of a quarter turn snap to it, so 91.2 becomes
                    // 90. Anything else, including negative values, is kept as read.
                    if(rotationZ >= 0.0f && rotationZ <= 5) {
                        rotationZ = 0.0f;
                    } else if(rotationZ >= 87.0f && rotationZ <= 93) {
                        rotationZ = 90.0f;
                    } else if(rotationZ >= 177.0f && rotationZ <= 183) {
                        rotationZ = 180.0f;
                    } else if(rotationZ >= 267.0f && rotationZ <= 273) {
                        rotationZ = 270.0f;
                    } else if(rotationZ >= 357.0f && rotationZ <= 363) {
                        rotationZ = 360.0f;
                    }
                }

                // A closing brace ends the record: the object is built from whatever the shared
                // fields hold at that moment, then shifted by -1.5 in x and -3.93 in y at depth
                // -1.
                if(line.Contains("}")) {
                    GameObject element = LoadElements(subType);
                    GameObject instance = (GameObject)Instantiate(element, 
                                                    new Vector3(positionX - 1.5f, positionY - 3.93f, -1.0f), 
                                                    Quaternion.identity);
                    // Rotation is applied after instantiation, about the z axis only.
                    instance.transform.rotation = Quaternion.Euler(new Vector3(0,0,rotationZ));
                    instance.transform.parent = physicObjects.transform;
                }
            } else if(searchMode == SEARCH_HILL) {
                // Hill types are matched without a trailing space. Types 0 and 1 are recognised
                // only when written as 0.0 and 0.1. Types 10 and 11 are tested after 2 to 9, none
                // of which occurs inside them.
                if(line.Contains("type\":2")) {
                    subType = 2;
                } else if(line.Contains("type\":3")) {
                    subType = 3;
                } else if(line.Contains("type\":4")) {
                    subType = 4;
                } else if(line.Contains("type\":5")) {
                    subType = 5;
                } else if(line.Contains("type\":6")) {
                    subType = 6;
                } else if(line.Contains("type\":7")) {
                    subType = 7;
                } else if(line.Contains("type\":8")) {
                    subType = 8;
                } else if(line.Contains("type\":9")) {
                    subType = 9;
                } else if(line.Contains("type\":10")) {
                    subType = 10;
                } else if(line.Contains("type\":11")) {
                    subType = 11;
                } else if(line.Contains("type\":0.1")) {
                    subType = 1;
                } else if(line.Contains("type\":0.0")) {
                    subType = 0;
                }
                    
                if(line.Contains("position\":[")) {
                    string[] items = line.Split(',');
                    positionX = (float)System.Convert.ToDouble(parsePositionString(items[0]), CultureInfo.InvariantCulture) / LevelLoader.normalizeX;
                    positionY = (float)System.Convert.ToDouble(parsePositionString(items[1]), CultureInfo.InvariantCulture) / LevelLoader.normalizeY;
                }
                if(line.Contains("}")) {
                    GameObject hill = LoadHills(subType);
                    GameObject instance = (GameObject)Instantiate(hill, 
                                                                  new Vector3(positionX - 1.5f, positionY - 3.93f, -1.0f), 
                                                                  Quaternion.identity);
                    // Hills are marked static, and unlike elements they get no rotation.
                    instance.isStatic = true;
                    instance.transform.parent = physicObjects.transform;
                }
            } else if(searchMode == SEARCH_SLINGSHOT) {
                // In this section, any line containing a capital Y is read as the slingshot
                // height; only y moves and x is kept.
                if(line.Contains("Y")) {
                    positionY = (float)System.Convert.ToDouble(parsePositionString(line), CultureInfo.InvariantCulture) / LevelLoader.normalizeY;
                    // The slingshot uses -3.94 rather than the -3.93 applied to other objects, and
                    // z is forced to -1.
                    slingshotObject.transform.position = new Vector3(slingshotObject.transform.position.x, positionY - 3.94f, 
                                                                     -1.0f);
                    // UpdateBeginPosition runs only after the transform has moved.
                    slingshotObject.GetComponent<SlingshotController>().UpdateBeginPosition();
                }
            } else if(searchMode == SEARCH_ENEMIES) {
                // Enemy kind is matched by name. Helmet and size below are each 0 or 1, and any
                // other value keeps the previous record's.
                if(line.Contains("bighead")) {
                    type = EnemysFactory.BIG_HEAD;
                } else if(line.Contains("treebraker")) {
                    type = EnemysFactory.TREE_BRAKER;
                } else if(line.Contains("trex")) {
                    type = EnemysFactory.TREX;
                } else if(line.Contains("treeshaker")) {
                    type = EnemysFactory.TREE_SHAKER;
                }
                if(line.Contains("helmet\":0")) {
                    helmet = 0;
                } else if(line.Contains("helmet\":1")) {
                    helmet = 1;
                }
                if(line.Contains("size\":0")) {
                    subType = 0;
                } else if(line.Contains("size\":1")) {
                    subType = 1;
                }
                    
                if(line.Contains("position\":[")) {
                    string[] items = line.Split(',');
                    positionX = (float)System.Convert.ToDouble(parsePositionString(items[0]), CultureInfo.InvariantCulture) / LevelLoader.normalizeX;
                    positionY = (float)System.Convert.ToDouble(parsePositionString(items[1]), CultureInfo.InvariantCulture) / LevelLoader.normalizeY;
                }
                if(line.Contains("}")) {
                    // Here subType carries the enemy size parsed from the size key.
                    GameObject enemy = LoadEnemies(type, helmet, subType);
                    GameObject instance = (GameObject)Instantiate(enemy,
                                                                  new Vector3(positionX - 1.5f, positionY - 3.93f, -1.0f), 
                                                                  Quaternion.identity);
                    instance.transform.parent = physicObjects.transform;
                   
                    // Each placed enemy instance, not the prefab, is passed to the
                    // SlingshotController.
                    slingshotObject.GetComponent<SlingshotController>().AddEnemyUnits(instance);
                }
            } else if(searchMode == SEARCH_UNITS) {
                if(line.Contains("shrimp")) {
                    type = UnitsFactory.SHRIMP;
                } else if(line.Contains("frog")) {
                    type = UnitsFactory.FROG;
                } else if(line.Contains("mosquito")) {
                    type = UnitsFactory.MOSQUITO;
                } else if(line.Contains("turtle")) {
                    type = UnitsFactory.TURTLE;
                } else if(line.Contains("snake")) {
                    type = UnitsFactory.SNAKE;
                }
                    
                if(line.Contains("position\":[")) {
                    string[] items = line.Split(',');
                    positionX = (float)System.Convert.ToDouble(parsePositionString(items[0]), CultureInfo.InvariantCulture) / LevelLoader.normalizeX;
                    positionY = (float)System.Convert.ToDouble(parsePositionString(items[1]), CultureInfo.InvariantCulture) / LevelLoader.normalizeY;
                }
                if(line.Contains("}")) {
                    GameObject unit = LoadUnits(type);
                    GameObject instance = (GameObject)Instantiate(unit, 
                                                                  new Vector3(positionX - 1.5f, positionY - 3.93f, -0.5f), 
                                                                  Quaternion.identity);
                    instance.transform.parent = physicObjects.transform;
                    // The instance is given its type and then passed to the slingshot with
                    // AddShotUnit, in file order.
                    instance.GetComponent<UnitController>().SetType(type);
                    slingshotObject.GetComponent<SlingshotController>().AddShotUnit(instance);
                }
            }
        }
    }

    /// <summary>
    /// Keeps only digits, dots and minus signs, dropping keys, quotes, brackets and spaces:
    /// "position":[-12.5 gives -12.5. Every kept character is concatenated in order.
    /// </summary>
    private string parsePositionString(string position) {
        System.Text.StringBuilder parseString= new System.Text.StringBuilder(position.Length);

        char[] positionCharItems = position.ToCharArray();
        for (int i=0; i<positionCharItems.Length; i++) {
            if(positionCharItems[i] >= '0' && positionCharItems[i] <= '9' || positionCharItems[i] == '.' || positionCharItems[i] == '-') {
                parseString.Append(positionCharItems[i]);
            }
        }
        return parseString.ToString();
    }

    /// <summary>
    /// Maps a file subtype to a material (the type field), a shape and a size; unknown
    /// subtypes return null and Instantiate then throws.
    /// </summary>
    private GameObject LoadElements(int subType) {
        GameObject ret = null;
        // Subtypes group by shape: 0, 7 and 8 are cubes, 1, 9 and 10 triangles, 2 to 5 columns, 6
        // a ball, 11 to 13 left triangles and 14 to 16 right triangles.
        switch(subType) {
        case 0:
            ret = elementsFactory.GetElements(type, ElementsFactory.CUBE, ElementsFactory.MEDIUM);
            break;
        case 1:
            ret = elementsFactory.GetElements(type, ElementsFactory.TRIANGLE, ElementsFactory.MEDIUM);
            break;
        case 2:
            ret = elementsFactory.GetElements(type, ElementsFactory.COLUMN, ElementsFactory.MEDIUM);
            break;
        case 3:
            ret = elementsFactory.GetElements(type, ElementsFactory.COLUMN, ElementsFactory.SMALL);
            break;
        case 4:
            ret = elementsFactory.GetElements(type, ElementsFactory.COLUMN, ElementsFactory.LARGE);
            break;
        case 5:
            ret = elementsFactory.GetElements(type, ElementsFactory.COLUMN, ElementsFactory.EXTRA_LARGE);
            break;
        case 6:
            ret = elementsFactory.GetElements(type, ElementsFactory.BALL, ElementsFactory.MEDIUM);
            break;
        case 7:
            ret = elementsFactory.GetElements(type, ElementsFactory.CUBE, ElementsFactory.LARGE);
            break;
        case 8:
            ret = elementsFactory.GetElements(type, ElementsFactory.CUBE, ElementsFactory.SMALL);
            break;
        case 9:
            ret = elementsFactory.GetElements(type, ElementsFactory.TRIANGLE, ElementsFactory.SMALL);
            break;
        case 10:
            ret = elementsFactory.GetElements(type, ElementsFactory.TRIANGLE, ElementsFactory.LARGE);
            break;
        case 11:
            ret = elementsFactory.GetElements(type, ElementsFactory.TRIANGLE_L, ElementsFactory.SMALL);
            break;
        case 12:
            ret = elementsFactory.GetElements(type, ElementsFactory.TRIANGLE_L, ElementsFactory.MEDIUM);
            break;
        case 13:
            ret = elementsFactory.GetElements(type, ElementsFactory.TRIANGLE_L, ElementsFactory.LARGE);
            break;
        case 14:
            ret = elementsFactory.GetElements(type, ElementsFactory.TRIANGLE_R, ElementsFactory.SMALL);
            break;
        case 15:
            ret = elementsFactory.GetElements(type, ElementsFactory.TRIANGLE_R, ElementsFactory.MEDIUM);
            break;
        case 16:
            ret = elementsFactory.GetElements(type, ElementsFactory.TRIANGLE_R, ElementsFactory.LARGE);
            break;
        }
        return ret;
    }
    /// <summary>
    /// Hill subtypes 0..2 map to the FULL hills, then 3..11 to LEFT, RIGHT and CENTER in runs of three
    /// sizes; any other value returns null.
    /// </summary>
    private GameObject LoadHills(int type) {
        // For example, subtype 7 gives a RIGHT hill of MEDIUM size.
        GameObject ret = null;
        if(type == 0) {
            ret = hillsFactory.GetHill(HillsFactory.FULL, HillsFactory.SMALL);
        } else if(type == 1) {
            ret = hillsFactory.GetHill(HillsFactory.FULL, HillsFactory.MEDIUM);
        } else if(type == 2) {
            ret = hillsFactory.GetHill(HillsFactory.FULL, HillsFactory.LARGE);
        } else if(type == 3) {
            ret = hillsFactory.GetHill(HillsFactory.LEFT, HillsFactory.SMALL);
        } else if(type == 4) {
            ret = hillsFactory.GetHill(HillsFactory.LEFT, HillsFactory.MEDIUM);
        } else if(type == 5) {
            ret = hillsFactory.GetHill(HillsFactory.LEFT, HillsFactory.LARGE);
        } else if(type == 6) {
            ret = hillsFactory.GetHill(HillsFactory.RIGHT, HillsFactory.SMALL);
        } else if(type == 7) {
            ret = hillsFactory.GetHill(HillsFactory.RIGHT, HillsFactory.MEDIUM);
        } else if(type == 8) {
            ret = hillsFactory.GetHill(HillsFactory.RIGHT, HillsFactory.LARGE);
        } else if(type == 9) {
            ret = hillsFactory.GetHill(HillsFactory.CENTER, HillsFactory.SMALL);
        } else if(type == 10) {
            ret = hillsFactory.GetHill(HillsFactory.CENTER, HillsFactory.MEDIUM);
        } else if(type == 11) {
            ret = hillsFactory.GetHill(HillsFactory.CENTER, HillsFactory.LARGE);
        }
        return ret;
    }
    private GameObject LoadEnemies(int type, int helmet, int size) {
        // Arguments are passed straight through; helmet and size are the 0 or 1 values read from
        // the file.
        return enemysFactory.GetEnemy(type, helmet, size);
    }
    private GameObject LoadUnits(int type) {
        // GetUnit returns null for types above UnitsFactory.TURTLE.
        return unitsFactory.GetUnit(type);
    }
}
