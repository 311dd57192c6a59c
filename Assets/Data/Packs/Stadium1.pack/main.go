# Court: basket anchors at the rim centres, crowd, floor, match camera
.=Stadium1: BasketCourt
DummyBlue @ 14.908 3.05 0 0 180 0
DummyRed @ -14.908 3.05 0
Publico: Animation(exaltacion:3:once, animando:3:once)
Publico/Dummy_Switch: MeshRenderer(sharedMaterials=publico)
Estadio/Dummy_Switch: MeshRenderer(sharedMaterials=estadio)
Estadio/#lines: MeshRenderer(sharedMaterials=lines)
Estadio/#vinilos: MeshRenderer(sharedMaterials=vinilo_central)
Suelo @ 0 -0.5 0: BoxCollider(size=40 1 24)
Camera @ 0 9 -22 20 0 0: Camera, NewCamera(enabled=false), BeginningCamera(enabled=false)
