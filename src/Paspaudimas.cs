/*
 * Drives one tile button. A press disables it and adds a point to the shared score. If the tile is
 * still unpressed when it falls 5 units below the main camera, it sets the shared lost flag and
 * plays its Pressed animation. Each tile is destroyed once it is 10 units below the camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class Paspaudimas : MonoBehaviour {

    public GameObject mirtiestaskas;

    bool onetime, onetime2, arjauispasutas;

    public int number;
    

    public void disablebutton()
    {
        // onetime2 lets a tile score only once, and only a tile whose number is above 0 starts the
        // game.
        if(onetime2 == false)
        {
            if(number>0)
            {
                Visoscriptas.prasidejogame = true;
            }
            Visoscriptas.taskusk += 1;
            onetime2 = true;
        }
        
        gameObject.GetComponent<Button>().interactable = false;
        arjauispasutas = true;
    }
    

    // Use this for initialization
    void Start () {
	
	}

    // Update is called once per frame
    void Update()
    {
        if(Visoscriptas.prasidejogame == true)
        {
            gameObject.GetComponent<Image>().raycastTarget = true;
        }
        else if(number == 0)
        {
            gameObject.GetComponent<Image>().raycastTarget = false;
        }

        if(arjauispasutas == false)
        {
            if (mirtiestaskas.transform.position.y < Camera.main.transform.position.y - 5 && onetime == false)
            {
                Visoscriptas.arMires = true;
                gameObject.GetComponent<Animator>().SetTrigger("Pressed");
                onetime = true;
            }
        }
        
        if(mirtiestaskas.transform.position.y < Camera.main.transform.position.y -10)
        {
            Destroy(gameObject);
        }
    }
}
